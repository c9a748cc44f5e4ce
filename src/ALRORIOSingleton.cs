using UnityEngine;

/// <summary>
/// Base of the scene singletons: I is found lazily in the scene and looked up again once the
/// cached one is destroyed, for example after a scene load.
/// </summary>
public class ALRORIOSingleton<T> : MonoBehaviour where T : ALRORIOSingleton<T>
{
    private static T _I;

    public static T I
    {
        get
        {
            if (_I == null)
            {
                // Stays null until an object of this type exists in the scene.
                _I = FindObjectOfType<T>();
            }

            return _I;
        }
    }
}
