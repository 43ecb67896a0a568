// Stand-in of Unity's 2D physics, handed on to Aether.Physics2D (a Box2D port): bodies take their
// position from the transforms before each step and give it back after; enter events go to both
// objects after the step. Rigidbodies do not hit each other.
using System.Collections.Generic;
using System.Linq;
using nkast.Aether.Physics2D.Common;
using nkast.Aether.Physics2D.Dynamics;
using AVector2 = nkast.Aether.Physics2D.Common.Vector2;

namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal Body body;
        internal virtual void AddShape(Body body, Vector3 scale) { }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        /// <summary>
        /// Only the x scale sizes the circle here; Unity uses the larger of the x and y scales.
        /// </summary>
        internal override void AddShape(Body body, Vector3 scale) => body.CreateCircle(radius * scale.x, 1);
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override void AddShape(Body body, Vector3 scale) => body.CreateRectangle(size.x * scale.x, size.y * scale.y, 1, AVector2.Zero);
    }

    public sealed class PolygonCollider2D : Collider2D
    {
        public Vector2[] points;
        internal override void AddShape(Body body, Vector3 scale) =>
            body.CreatePolygon(new Vertices(points.Select(p => new AVector2(p.x * scale.x, p.y * scale.y))), 1);
    }

    public sealed class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
    }

    internal static class Physics2D
    {
        static World world;
        static readonly List<(Collider2D, Collider2D)> began = new List<(Collider2D, Collider2D)>();

        internal static void Reset()
        {
            world = new World(new AVector2(0, -9.81f));
            world.ContactManager.BeginContact = contact =>
            {
                began.Add(((Collider2D)contact.FixtureA.Body.Tag, (Collider2D)contact.FixtureB.Body.Tag));
                return true;
            };
        }

        internal static void Step()
        {
            if (world == null) Reset();
            var live = new HashSet<Collider2D>();
            foreach (var go in PlayerLoop.objects.ToArray())
                foreach (var c in go.components.OfType<Collider2D>())
                    if (!c.destroyed && c.enabled && go.activeInHierarchy) { live.Add(c); Sync(c); }
            foreach (var body in world.BodyList.ToArray())
                if (!live.Contains((Collider2D)body.Tag)) { world.Remove(body); ((Collider2D)body.Tag).body = null; }

            began.Clear();
            world.Step(Time.fixedDeltaTime);

            foreach (var c in live)
            {
                var rb = c.GetComponent<Rigidbody2D>();
                if (rb == null) continue;
                rb.velocity = new Vector2(c.body.LinearVelocity.X, c.body.LinearVelocity.Y);
                c.transform.position = new Vector3(c.body.Position.X, c.body.Position.Y, c.transform.position.z);
            }
            foreach (var (a, b) in began.ToArray())
            {
                if (a.isTrigger || b.isTrigger)
                {
                    a.gameObject.SendMessage("OnTriggerEnter2D", b);
                    b.gameObject.SendMessage("OnTriggerEnter2D", a);
                }
                else
                {
                    a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = b });
                    b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = a });
                }
            }
        }

        static void Sync(Collider2D c)
        {
            var rb = c.GetComponent<Rigidbody2D>();
            if (c.body == null)
            {
                c.body = world.CreateBody(bodyType: rb == null ? BodyType.Static : BodyType.Dynamic);
                c.body.Tag = c;
                // Bodies never rotate here; Unity lets a Rigidbody2D rotate unless its rotation is
                // frozen.
                c.body.FixedRotation = true;
                c.AddShape(c.body, c.transform.lossyScale);
                foreach (var f in c.body.FixtureList)
                {
                    f.IsSensor = c.isTrigger;
                    // Every fixture bounces fully with no friction here; Unity's default material
                    // gives bounciness 0 and friction 0.4.
                    f.Restitution = 1;
                    f.Friction = 0;
                    // Rigidbodies pass through each other: they share one category that they leave out.
                    f.CollisionCategories = rb == null ? Category.Cat1 : Category.Cat2;
                    f.CollidesWith = rb == null ? Category.All : Category.Cat1;
                }
            }
            Vector3 p = c.transform.position;
            c.body.SetTransform(new AVector2(p.x, p.y), c.transform.worldAngle * Mathf.Deg2Rad);
            if (rb != null)
            {
                c.body.LinearVelocity = new AVector2(rb.velocity.x, rb.velocity.y);
                // Any nonzero gravityScale gives full gravity here; Unity multiplies gravity by
                // the scale.
                c.body.IgnoreGravity = rb.gravityScale == 0;
                c.body.Awake = true;
            }
        }
    }
}
