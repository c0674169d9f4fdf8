// Stand-in for Unity's camera, 2D rendering and 2D physics: each fixed step a rigidbody's forces and
// drag change its velocity and move it, and a collider overlapping another (circles of half their
// scale) calls OnTriggerStay2D on the scripts of the object that has the rigidbody.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Component
    {
        public float orthographicSize = 5;
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Collider2D : Component
    {
        internal float size { get { return 0.5f * transform.localScale.x; } }
    }

    public class Rigidbody2D : Component
    {
        public float drag;
        Vector2 velocity;
        Vector2 force;

        public void AddForce(Vector2 force)
        {
            this.force = this.force + force;
        }

        internal static void Simulate()
        {
            float step = (float)Engine.deltaTime;
            Collider2D[] colliders = Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider2D>()).ToArray();
            foreach (Rigidbody2D body in Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Rigidbody2D>()).ToList())
            {
                body.velocity = (body.velocity + body.force * step) * (1 / (1 + body.drag * step));
                body.force = Vector2.zero;
                body.transform.position = body.transform.position + (Vector3)(body.velocity * step);
                Collider2D own = body.GetComponent<Collider2D>();
                foreach (Collider2D other in colliders)
                {
                    if (own != null && other != own && own.gameObject.inScene && other.gameObject.inScene
                        && ((Vector2)(other.transform.position - body.transform.position)).magnitude < own.size + other.size)
                    {
                        Engine.Broadcast(body.gameObject, "OnTriggerStay2D", other);
                    }
                }
            }
        }
    }
}
