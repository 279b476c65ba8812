// Stand-in of the Unity engine (not Unity's code): a small 2D physics of gravity and one-way landing.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1;
        public RigidbodyConstraints2D constraints { get; set; }

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        // Gravity, then the move, a frozen axis staying put; a falling body whose box crosses the top
        // of another collider lands on it.
        internal static void Simulate(float deltaTime)
        {
            BoxCollider2D[] colliders = Object.FindObjectsOfType<BoxCollider2D>();
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                bool freezeX = (body.constraints & RigidbodyConstraints2D.FreezePositionX) != 0;
                bool freezeY = (body.constraints & RigidbodyConstraints2D.FreezePositionY) != 0;
                Vector2 velocity = new Vector2(freezeX ? 0 : body.velocity.x, freezeY ? 0 : body.velocity.y - 9.81f * body.gravityScale * deltaTime);
                Vector3 from = body.transform.position;
                Vector3 to = new Vector3(from.x + velocity.x * deltaTime, from.y + velocity.y * deltaTime, from.z);
                foreach (BoxCollider2D own in colliders.Where(box => box.gameObject == body.gameObject))
                {
                    foreach (BoxCollider2D other in colliders.Where(box => box.gameObject != body.gameObject))
                    {
                        float bottom = from.y + own.offset.y - own.size.y / 2;
                        float top = other.center.y + other.size.y / 2;
                        bool overX = Math.Abs(to.x + own.offset.x - other.center.x) < (own.size.x + other.size.x) / 2;
                        // Only a falling box landing on another box's top is stopped, whatever its
                        // layer. Sideways and upward moves pass through, unlike Unity, which
                        // blocks contact from every side.
                        if (velocity.y < 0 && overX && bottom >= top - BoxCollider2D.contact && bottom + to.y - from.y < top)
                        {
                            to.y = top - own.offset.y + own.size.y / 2;
                            velocity.y = 0;
                        }
                    }
                }
                body.transform.position = to;
                body.velocity = velocity;
            }
        }
    }

    public class BoxCollider2D : Behaviour
    {
        internal const float contact = 0.01f;

        public Vector2 size { get; set; } = new Vector2(1, 1);
        public Vector2 offset { get; set; }

        internal Vector2 center => (Vector2)transform.position + offset;

        // Whether this box overlaps or touches a collider of another active object on a layer of the mask.
        public bool IsTouchingLayers(int layerMask)
        {
            return Object.FindObjectsOfType<BoxCollider2D>().Any(other => other.gameObject != gameObject && (layerMask & 1 << other.gameObject.layer) != 0
                && Math.Abs(other.center.x - center.x) <= (size.x + other.size.x) / 2 + contact
                && Math.Abs(other.center.y - center.y) <= (size.y + other.size.y) / 2 + contact);
        }
    }
}
