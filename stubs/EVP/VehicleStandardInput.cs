// Stand-in for Edy's Vehicle Physics (EVP): the standard input component's settings as data.
using UnityEngine;

namespace EVP
{
    public class VehicleStandardInput : MonoBehaviour
    {
        public bool continuousForwardAndReverse;
    }
}
