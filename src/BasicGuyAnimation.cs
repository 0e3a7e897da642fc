/*
 * Moves a NavMeshAgent character by animator root motion. Each frame it turns the agent's desired
 * velocity into a forward speed and a signed turn angle for the Animator. OnAnimatorMove then
 * feeds the animation's own movement back as the agent's velocity and the transform's rotation.
 */
using UnityEngine;
using UnityEngine.AI;

public class BasicGuyAnimation : MonoBehaviour {
    private NavMeshAgent navAgent;
    private Animator anim;
    public float angleDeadZone = 5;

    private float speedDampTime = 0.1f;
    private float angularSpeedDampTime = 0.7f;
    private float angleResponseTime = 0.6f;

    void Awake()
    {
        navAgent = GetComponent<NavMeshAgent>();
        anim = GetComponent<Animator>();
        (navAgent).updateRotation = false;
        // The inspector value is in degrees; converting it once here lets it be compared with
        // FindAngle's radians, so 5 becomes about 0.087.
        angleDeadZone *= Mathf.Deg2Rad;

    }

    void Update()
    {
        // Calculate the parameters that need to be passed to the animator component
        NavAnimSetup();

    }

    void OnAnimatorMove()
    {
        navAgent.velocity = anim.deltaPosition / Time.deltaTime;

        transform.rotation = anim.rootRotation;
    }

    void NavAnimSetup()
    {
        float speed;
        float angle;

        // Only the part along the facing direction counts, and as a magnitude it is never
        // negative, even when the target lies behind.
        speed = Vector3.Project(navAgent.desiredVelocity, transform.forward).magnitude;

        angle = FindAngle(transform.forward, navAgent.desiredVelocity, transform.up);

        // Inside the dead zone the body is snapped to face the path and no turn is requested, so
        // tiny angles don't keep the turn animation twitching.
        if (Mathf.Abs(angle) < angleDeadZone)
        {
            transform.LookAt(transform.position + navAgent.desiredVelocity);
            angle = 0f;
        }

        AnimationSetup(speed, angle);
    }

    float FindAngle(Vector3 fromVector, Vector3 toVector, Vector3 upVector)
    {
        if (toVector == Vector3.zero)
            return 0f;

        float angle = Vector3.Angle(fromVector, toVector);

        // find sign (-1 or 1) of the angle
        Vector3 normal = Vector3.Cross(fromVector, toVector);
        // Vector3.Angle is unsigned, so the cross product's direction against up gives the side.
        // Forward (0,0,1) to (1,0,0) with up (0,1,0) gives a cross of (0,1,0), hence +90 degrees,
        // returned as about 1.571 radians.
        angle *= Mathf.Sign(Vector3.Dot(normal, upVector));

        angle *= Mathf.Deg2Rad;

        return angle;
    }

    public void AnimationSetup(float speed, float angle)
    {
        // The turn rate is the angle to cover within angleResponseTime; the 1.571 radian example
        // gives about 2.618 before damping.
        float turnSpeed = angle / angleResponseTime;

        // Speed is a straightforward assignment
        anim.SetFloat("Speed", speed, speedDampTime, Time.deltaTime);
        anim.SetFloat("AngularSpeed", turnSpeed, angularSpeedDampTime, Time.deltaTime);
    }
}
