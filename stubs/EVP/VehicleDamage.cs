// Stand-in for Edy's Vehicle Physics (EVP): vehicle damage from impacts, reported to the game's DamageManager.
using UnityEngine;

namespace EVP
{
    public class VehicleDamage : MonoBehaviour
    {
        public float minVelocity = 1.0f;
        public MeshFilter[] meshes = new MeshFilter[0];

        // An impact at or above minVelocity damages the vehicle and reaches the game as JustAddDamage().
        void OnCollisionEnter(Collision collision)
        {
            if (collision.relativeVelocity.magnitude < minVelocity) return;
            SendMessage("JustAddDamage", SendMessageOptions.DontRequireReceiver);
        }

        // Repairs the body. Impacts deform no mesh here, so there is nothing of the vehicle's own to restore;
        // the game resets its DamageManager's damage beside this call. The callers' mode (2 or 3) is not used.
        public void RepairReset(int mode)
        {
        }
    }
}
