// Stand-in for Realistic Car Controller's on-screen pedal button (RCCUIController); the game only holds references.
using UnityEngine;

public class RCCUIController : MonoBehaviour
{
}
