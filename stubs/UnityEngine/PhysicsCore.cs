// Stand-in for the Unity engine: the Collider base and the Collision data that contacts deliver.
namespace UnityEngine {
public class Collider : Component {
    bool enabledFlag = true;
    public bool isTrigger { get; set; }
    public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
}

public class Collision {
    internal Collision(GameObject gameObject, Vector3 relativeVelocity) { this.gameObject = gameObject; this.relativeVelocity = relativeVelocity; }
    public GameObject gameObject { get; private set; }
    public Transform transform { get { return gameObject == null ? null : gameObject.transform; } }
    public Vector3 relativeVelocity { get; private set; }
}
}
