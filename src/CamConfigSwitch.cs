/*
 * At start, takes the NextCamPosition from the last active child and passes camera switch requests
 * on to it.
 */
using EVP;
using UnityEngine;

public class CamConfigSwitch : MonoBehaviour
{
    public NextCamPosition ncp;

    private void Start()
    {
        foreach (Transform child in transform)
        {
            if(child.gameObject.activeInHierarchy)
                ncp =child.GetComponent<NextCamPosition>();
        }
    }

    public void ChangeCamPosition()
    {
        ncp.ChangeCamPosition();
    }
}
