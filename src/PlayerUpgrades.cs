using UnityEngine;
using EVP;

/// <summary>
/// Empty component; it holds no state or behaviour.
/// </summary>
public class PlayerUpgrades : MonoBehaviour
{

    // Start is called before the first frame update
    void Start() {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
