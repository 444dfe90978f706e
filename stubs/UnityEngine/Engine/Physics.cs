// Stand-in for Unity (UnityEngine): 2D physics as plain motion; there is no collision detection, contacts come from Host.Collide.
using System;

namespace UnityEngine {
	public enum ForceMode2D { Force, Impulse }

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float angularVelocity, gravityScale = 1, mass = 1, drag, angularDrag = 0.05f;
		public bool isKinematic;
		[NonSerialized] Vector2 force;
		public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force) { if (mode == ForceMode2D.Impulse) velocity += f / mass; else force += f; }
		internal void Move(float dt) {
			if (!isKinematic) {
				velocity = (velocity + (new Vector2(0, -9.81f * gravityScale) + force / mass) * dt) / (1 + dt * drag);
				angularVelocity /= 1 + dt * angularDrag;
			}
			force = Vector2.zero;
			if (velocity != Vector2.zero) transform.position += (Vector3)(velocity * dt);
			if (angularVelocity != 0) transform.rotation = Quaternion.Euler(0, 0, angularVelocity * dt) * transform.rotation;
		}
	}

	public class Collider2D : Behaviour {
		public bool isTrigger;
	}
	public class BoxCollider2D : Collider2D { public Vector2 size = Vector2.one; }
	public class CircleCollider2D : Collider2D { public float radius = 0.5f; }
	public class PolygonCollider2D : Collider2D { public Vector2[] points = new Vector2[0]; }
	/// <summary>
	/// This joint only holds its fields and links nothing, unlike Unity's HingeJoint2D, which keeps
	/// the two bodies pinned at the anchors.
	/// </summary>
	public class HingeJoint2D : Behaviour { public Rigidbody2D connectedBody; public Vector2 anchor, connectedAnchor; }

	public struct ContactPoint2D { public Vector2 point, normal; }
	public class Collision2D {
		public GameObject gameObject;
		public Transform transform;
		public Collider2D collider;
		public Rigidbody2D rigidbody;
		public ContactPoint2D[] contacts;
		public Vector2 relativeVelocity;
	}
}
