// Stand-in for Photon Unity Networking: network instantiation done locally, with its OnPhotonInstantiate callback.
using UnityEngine;

public struct PhotonMessageInfo
{
}

public static class PhotonNetwork
{
    // Instantiates the prefab registered under prefabName (as Photon loads it from Resources), then calls
    // OnPhotonInstantiate(PhotonMessageInfo) on the new object's scripts. The group is not used offline.
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        GameObject prefab = Engine.FindPrefab(prefabName);
        if (prefab == null)
        {
            Debug.LogError("PhotonNetwork.Instantiate: no prefab named " + prefabName);
            return null;
        }
        GameObject go = (GameObject)Object.Instantiate(prefab, position, rotation);
        go.SendMessage("OnPhotonInstantiate", new PhotonMessageInfo(), SendMessageOptions.DontRequireReceiver);
        return go;
    }
}
