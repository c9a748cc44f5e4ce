using UnityEngine;

/// <summary>
/// A cross-promotion entry of the gameplay menu; only referenced, it carries nothing here.
/// </summary>
public class JSON_CrossPromo : MonoBehaviour
{
}
