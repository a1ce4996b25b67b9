// Stand-in of the engine, not the engine: animator, sound, particles, gizmos, UI and navigation,
// each as plain as the scripts allow. Nothing is drawn or heard: what plays is printed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// IK weights are ignored here, so a goal set with SetIKPosition is stored whatever its weight;
    /// in Unity a weight of zero leaves that goal without effect.
    /// </summary>
    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

    public struct AnimatorStateInfo { }

    public abstract class StateMachineBehaviour
    {
        internal string state;

        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>Keeps its parameters and IK goals; a bool turning true enters the state of that name.</summary>
    public class Animator : Behaviour
    {
        [SerializeField]
        StateMachineBehaviour[] behaviours = new StateMachineBehaviour[0];
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Vector3[] ikPositions = new Vector3[4];
        readonly Quaternion[] ikRotations = new Quaternion[4];

        public void AddBehaviour(string state, StateMachineBehaviour behaviour)
        {
            behaviour.state = state;
            behaviours = behaviours.Append(behaviour).ToArray();
        }

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.GetValueOrDefault(name);
        public bool GetBool(string name) => bools.GetValueOrDefault(name);

        public void SetBool(string name, bool value)
        {
            var entered = value && !GetBool(name);
            bools[name] = value;
            foreach (var behaviour in behaviours.Where(b => entered && b.state == name))
                behaviour.OnStateEnter(this, default, 0);
        }

        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { }
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) => ikPositions[(int)goal] = goalPosition;
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) => ikRotations[(int)goal] = goalRotation;
        public Vector3 GetIKPosition(AvatarIKGoal goal) => ikPositions[(int)goal];
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public bool mute;
        public float maxDistance = 500;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1) =>
            Console.Write(mute ? "" : FormattableString.Invariant($"{name} plays {clip?.name} at {volumeScale:0.##}\n"));
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Every system counts as playing for a fixed five seconds after Play, unlike Unity, where
        /// isPlaying follows the system's own duration, looping and live particles.
        /// </summary>
        const float duration = 5;
        float end = -1;

        public bool isPlaying => Time.time < end;

        public void Play()
        {
            end = Time.time + duration;
            Console.WriteLine(name + " plays");
        }
    }

    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject staticBatchRoot) { }
    }

    public static class Gizmos
    {
        public static Matrix4x4 matrix = Matrix4x4.identity;

        public static void DrawWireCube(Vector3 center, Vector3 size) =>
            Console.WriteLine($"Gizmos draws a wire cube at {matrix.MultiplyPoint(center)} of size {size}");
    }
}

namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        float fraction;
        public float value { get => fraction; set => fraction = Mathf.Clamp(value, 0, 1); }
    }

    public class Text : Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.AI
{
    public class NavMeshSurface : Behaviour
    {
        public void BuildNavMesh() { }
    }

    /// <summary>Walks its transform straight to the destination over the ground, stopping within stoppingDistance.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, stoppingDistance;
        Vector3 target;

        public bool hasPath { get; private set; }
        /// <summary>
        /// A path here is never pending and runs straight to the destination, unlike Unity, which
        /// plans it over the baked navigation mesh around obstacles.
        /// </summary>
        public bool pathPending => false;
        public Vector3 velocity { get; private set; }
        public Vector3 destination { get => target; set => (target, hasPath) = (value, true); }
        public float remainingDistance => hasPath ? Flat(target - transform.position).magnitude : 0;

        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);

        internal void Step(float dt)
        {
            var way = Flat(target - transform.position);
            velocity = hasPath && way.magnitude > stoppingDistance ? way.normalized * speed : Vector3.zero;
            if (velocity.sqrMagnitude == 0)
                return;
            if (way.magnitude - stoppingDistance > speed * dt)
                transform.position += velocity * dt;
            else
                transform.position = new Vector3(target.x, transform.position.y, target.z) - way.normalized * stoppingDistance * 0.99f;
        }
    }
}
