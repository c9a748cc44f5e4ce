using UnityEngine;
using System.Collections;

/// <summary>
/// Swings a hinge between 0 and 90 degrees, pausing topPause seconds at 90 and bottomPause seconds
/// at 0 before reversing.
/// </summary>
public class RotatorOpenClose : MonoBehaviour {

    private HingeJoint arm;
    private JointMotor armMotor;
    private Coroutine pause;
    public int topPause;
    public int bottomPause;

    // Use this for initialization
    void Start () {
        // Also finds a joint on this object itself; Start throws if there is none.
        arm = GetComponentInChildren<HingeJoint>();
        armMotor = arm.motor;
    }

    void FixedUpdate () {

        // One pause at a time; the angle may pass its end a little, so each end is a bound.
        if (pause == null && arm.angle >= 90)
        {
            pause = StartCoroutine(DelayedBack());
        }

        if (pause == null && arm.angle <= 0)
        {
            pause = StartCoroutine(DelayedForward());
        }
    }

    // A pause cut off by deactivation must not block the next one.
    void OnDisable () {
        pause = null;
    }

    IEnumerator DelayedBack()
    {
        // Pauses are whole seconds because the fields are int.
        yield return new WaitForSeconds(topPause);

        JointMotor motorTemp = new JointMotor();
        motorTemp.targetVelocity = -10; ;
        // The motor drives the arm only if the joint's useMotor is enabled.
        motorTemp.force = 99999;
        arm.motor = motorTemp;
        pause = null;
    }

    IEnumerator DelayedForward()
    {
       yield return new WaitForSeconds(bottomPause);

        JointMotor motorTemp = new JointMotor();
        motorTemp.targetVelocity = 10; ;
        motorTemp.force = 99999;
        arm.motor = motorTemp;
        pause = null;
    }
}
