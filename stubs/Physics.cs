// Stand-in for Unity's plain physics: bodies that fall and move by their velocity, land on boxes,
// slow there by the default friction and stop at their sides, hinges that hold and distance joints
// that keep their connected body near, trigger entry, visibility to the main camera, box colliders
// for ray and circle queries, and the orthographic camera's screen maths. No bounce or rotation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public bool isKinematic;
        public float mass = 1f;
        Vector2 force;

        public void AddForce(Vector2 f) { force += f; }

        internal void Step(float dt)
        {
            // Forces change the velocity of kinematic bodies too in this stub, while Unity ignores
            // forces on a kinematic body.
            velocity += force / mass * dt;
            force = Vector2.zero;
            var hinge = GetComponent<HingeJoint2D>();
            // An enabled hinge stops the body entirely here, whereas Unity's hinge lets the body
            // swing around its anchor.
            if (hinge != null && hinge.enabled)
            {
                velocity = Vector2.zero;
                return;
            }
            if (!isKinematic)
                velocity += Physics2D.gravity * gravityScale * dt;
            transform.position += (Vector3)(velocity * dt);
        }
    }

    public class Collider2D : Behaviour { }

    /// <summary>An axis-aligned box of size around the object's position plus offset.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;
        public bool isTrigger;

        internal Vector2 Min { get { return (Vector2)transform.position + offset - size / 2; } }
        internal Vector2 Max { get { return (Vector2)transform.position + offset + size / 2; } }

        internal bool Overlaps(BoxCollider2D other)
        {
            Vector2 min = Min, max = Max, oMin = other.Min, oMax = other.Max;
            return min.x < oMax.x && oMin.x < max.x && min.y < oMax.y && oMin.y < max.y;
        }
    }

    public class EdgeCollider2D : Collider2D { }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        internal float distance;
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
    }

    /// <summary>Keeps its non-kinematic connected body within distance of its own body after each step.</summary>
    public class DistanceJoint2D : Joint2D
    {
        public float distance = 1f;

        internal void Hold()
        {
            if (!enabled || connectedBody == null || connectedBody.isKinematic || !connectedBody.gameObject.activeInHierarchy)
                return;
            Vector2 at = transform.position, away = (Vector2)connectedBody.transform.position - at;
            // Only a connected body that is too far is pulled in here; Unity's DistanceJoint2D,
            // whose maxDistanceOnly is false by default, also pushes a body that is too near back
            // out to the distance.
            if (away.magnitude <= distance)
                return;
            Vector2 dir = away.normalized;
            connectedBody.transform.position += (Vector3)(dir * (distance - away.magnitude));
            var body = GetComponent<Rigidbody2D>();
            Vector2 relative = connectedBody.velocity - (body != null ? body.velocity : Vector2.zero);
            float apart = relative.x * dir.x + relative.y * dir.y;
            if (apart > 0)
                connectedBody.velocity -= dir * apart;
        }
    }

    public class HingeJoint2D : Joint2D { }

    public struct JointMotor2D
    {
        public float motorSpeed;
    }

    /// <summary>Its motor turns the object by -motorSpeed degrees a second at each physics step.</summary>
    public class WheelJoint2D : Joint2D
    {
        public JointMotor2D motor;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        /// <summary>The engine's default friction of a body resting on a box.</summary>
        const float Friction = 0.4f;

        static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        static HashSet<GameObject> visible = new HashSet<GameObject>();

        internal static void Reset()
        {
            touching.Clear();
            visible.Clear();
        }

        internal static void Step(float dt)
        {
            foreach (var go in Host.objects.ToArray())
            {
                if (!go.inScene || !go.activeInHierarchy)
                    continue;
                var body = go.GetComponent<Rigidbody2D>();
                if (body != null)
                {
                    BoxCollider2D box = Solid(go);
                    Vector2 oldMin = box != null ? box.Min : Vector2.zero, oldMax = box != null ? box.Max : Vector2.zero;
                    body.Step(dt);
                    if (box != null && !body.isKinematic)
                        Collide(body, box, oldMin, oldMax, dt);
                }
                var wheel = go.GetComponent<WheelJoint2D>();
                if (wheel != null && wheel.enabled)
                    go.transform.eulerAngles = new Vector3(0, 0, go.transform.eulerAngles.z - wheel.motor.motorSpeed * dt);
            }
            foreach (var go in Host.objects.ToArray())
                if (go.inScene && go.activeInHierarchy)
                    foreach (var joint in go.GetComponents<DistanceJoint2D>())
                        joint.Hold();
            // Only entry is reported here: Unity also sends OnTriggerStay2D while a pair overlaps
            // and OnTriggerExit2D when it separates.
            Triggers();
        }

        /// <summary>The object's enabled non-trigger box, if any.</summary>
        static BoxCollider2D Solid(GameObject go)
        {
            foreach (var box in go.GetComponents<BoxCollider2D>())
                if (box.enabled && !box.isTrigger)
                    return box;
            return null;
        }

        /// <summary>
        /// Puts a moved body on top of a box it came down on, where friction slows it, or against
        /// the side it came from.
        /// </summary>
        static void Collide(Rigidbody2D body, BoxCollider2D box, Vector2 oldMin, Vector2 oldMax, float dt)
        {
            // No OnCollisionEnter2D or other collision message is sent here, though Unity sends
            // them when bodies touch.
            bool rests = false;
            foreach (var other in Boxes(~0))
            {
                if (other.isTrigger || other.gameObject == body.gameObject || !box.Overlaps(other))
                    continue;
                var otherBody = other.GetComponent<Rigidbody2D>();
                // Two dynamic bodies pass through each other in this stub, while Unity pushes them
                // apart.
                if (otherBody != null && !otherBody.isKinematic)
                    continue;
                Vector2 min = box.Min, max = box.Max, oMin = other.Min, oMax = other.Max;
                if (oldMin.y >= oMax.y - 0.001f)
                {
                    body.transform.position += new Vector3(0, oMax.y - min.y, 0);
                    body.velocity = new Vector2(body.velocity.x, 0);
                    rests = true;
                }
                else if (oldMax.x <= oMin.x)
                {
                    body.transform.position += new Vector3(oMin.x - max.x, 0, 0);
                    body.velocity = new Vector2(0, body.velocity.y);
                }
                else if (oldMin.x >= oMax.x)
                {
                    body.transform.position += new Vector3(oMax.x - min.x, 0, 0);
                    body.velocity = new Vector2(0, body.velocity.y);
                }
            }
            if (rests)
            {
                float slowing = Math.Max(0, Friction * -gravity.y * body.gravityScale * dt), speed = Math.Abs(body.velocity.x);
                body.velocity = new Vector2(Math.Sign(body.velocity.x) * Math.Max(0, speed - slowing), body.velocity.y);
            }
        }

        /// <summary>Sends OnTriggerEnter2D to both objects of each pair (of two objects) that overlaps now and did not after the step before.</summary>
        static void Triggers()
        {
            var boxes = new List<BoxCollider2D>(Boxes(~0));
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            var entered = new List<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                BoxCollider2D a = boxes[i];
                bool aBody = a.GetComponent<Rigidbody2D>() != null;
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider2D b = boxes[j];
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger) || !(aBody || b.GetComponent<Rigidbody2D>() != null) || !a.Overlaps(b))
                        continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b)) && !touching.Contains((b, a)))
                        entered.Add((a, b));
                }
            }
            touching = now;
            foreach (var (a, b) in entered)
            {
                if (a.gameObject.activeInHierarchy)
                    a.gameObject.SendMessage("OnTriggerEnter2D", b);
                if (b.gameObject.activeInHierarchy)
                    b.gameObject.SendMessage("OnTriggerEnter2D", a);
            }
        }

        /// <summary>Sends OnBecameVisible and OnBecameInvisible as renderers come into and leave the main camera's view.</summary>
        internal static void Visibility()
        {
            Camera cam = Camera.main;
            if (cam == null)
                return;
            Vector3 c = cam.transform.position;
            float h = cam.orthographicSize, w = h * Screen.width / Screen.height;
            foreach (var go in Host.objects.ToArray())
            {
                if (go.GetComponent<Renderer>() == null)
                    continue;
                Vector3 p = go.transform.position;
                // Only the object's position is tested, against the main camera alone, whereas
                // Unity counts a renderer as visible when its bounds are seen by any camera.
                bool inView = go.inScene && go.activeInHierarchy && Math.Abs(p.x - c.x) <= w && Math.Abs(p.y - c.y) <= h;
                if (inView && visible.Add(go))
                    go.SendMessage("OnBecameVisible");
                else if (!inView && visible.Remove(go))
                    go.SendMessage("OnBecameInvisible");
            }
        }

        static IEnumerable<BoxCollider2D> Boxes(int layerMask)
        {
            foreach (var go in Host.objects.ToArray())
                if (go.inScene && go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
                    foreach (var box in go.GetComponents<BoxCollider2D>())
                        if (box.enabled)
                            yield return box;
        }

        /// <summary>The nearest enabled box on the given layers that the ray meets within distance.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            var best = new RaycastHit2D { distance = float.MaxValue };
            foreach (var box in Boxes(layerMask))
            {
                float enter = 0, exit = distance;
                Vector2 min = box.Min, max = box.Max;
                if (!Slab(origin.x, dir.x, min.x, max.x, ref enter, ref exit) || !Slab(origin.y, dir.y, min.y, max.y, ref enter, ref exit))
                    continue;
                if (enter < best.distance)
                    best = new RaycastHit2D { collider = box, distance = enter };
            }
            return best;
        }

        internal static bool Slab(float o, float d, float min, float max, ref float enter, ref float exit)
        {
            if (Math.Abs(d) < 1e-8f)
                return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
            enter = Math.Max(enter, t1);
            exit = Math.Min(exit, t2);
            return enter <= exit;
        }

        /// <summary>Fills results with the boxes the circle touches (at a depth of minDepth or more) and counts them.</summary>
        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask, float minDepth = float.NegativeInfinity)
        {
            int count = 0;
            foreach (var box in Boxes(layerMask))
            {
                if (count >= results.Length)
                    break;
                if (box.transform.position.z < minDepth)
                    continue;
                Vector2 min = box.Min, max = box.Max;
                float cx = Mathf.Clamp(point.x, min.x, max.x), cy = Mathf.Clamp(point.y, min.y, max.y);
                if ((new Vector2(cx, cy) - point).magnitude <= radius)
                    results[count++] = box;
            }
            return count;
        }
    }

    public class Collider : Component { }

    /// <summary>A 3D box of size around the object's position plus center.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        /// <summary>True when the ray passes an enabled 3D box.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit();
            foreach (var go in Host.objects.ToArray())
            {
                if (!go.inScene || !go.activeInHierarchy)
                    continue;
                foreach (var box in go.GetComponents<BoxCollider>())
                {
                    Vector3 c = box.transform.position + box.center, h = box.size / 2;
                    float enter = 0, exit = float.MaxValue;
                    if (Physics2D.Slab(ray.origin.x, ray.direction.x, c.x - h.x, c.x + h.x, ref enter, ref exit)
                        && Physics2D.Slab(ray.origin.y, ray.direction.y, c.y - h.y, c.y + h.y, ref enter, ref exit)
                        && Physics2D.Slab(ray.origin.z, ray.direction.z, c.z - h.z, c.z + h.z, ref enter, ref exit))
                    {
                        // Returns the first box in object order that the ray meets, with no
                        // distance, while Unity reports the nearest hit with its point and
                        // distance.
                        hit.collider = box;
                        return true;
                    }
                }
            }
            return false;
        }
    }

    /// <summary>An orthographic camera over the whole screen. Render draws nothing.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public RenderTexture targetTexture;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (var go in Host.objects.ToArray())
                {
                    if (go.tag != "MainCamera" || !go.inScene || !go.activeInHierarchy)
                        continue;
                    var cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled)
                        return cam;
                }
                return null;
            }
        }

        float UnitsPerPixel { get { return orthographicSize * 2f / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            // The camera's rotation is ignored here, whereas Unity maps through the camera's full
            // transform.
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3((w.x - c.x) / UnitsPerPixel + Screen.width / 2f, (w.y - c.y) / UnitsPerPixel + Screen.height / 2f, w.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), Vector3.forward);
        }

        public void Render() { }
    }
}
