// Stand-in for Unity's Transform: a local pose composed through its parents into a world pose.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Transform : Component, IEnumerable
	{
		internal Transform parentValue;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 _localPosition;
		Quaternion _localRotation = Quaternion.identity;
		Vector3 _localScale = Vector3.one;

		internal Transform () { }

		/// <summary>
		/// Enumerates the children as they are when the loop starts.
		/// </summary>
		public IEnumerator GetEnumerator () { return children.ToArray().GetEnumerator(); }

		public Transform root { get { return parentValue == null ? this : parentValue.root; } }

		/// <summary>
		/// Setting it keeps the world pose.
		/// </summary>
		public Transform parent {
			get { return parentValue; }
			set {
				if (parentValue == value)
					return;
				Vector3 pos = position;
				Quaternion rot = rotation;
				Vector3 scale = lossyScale;
				if (parentValue != null)
					parentValue.children.Remove(this);
				parentValue = value;
				if (value != null)
					value.children.Add(this);
				position = pos;
				rotation = rot;
				_localScale = value == null ? scale : Divide(scale, value.lossyScale);
				Engine.Activated(go);
			}
		}

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value.Normalized(); } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

		public Vector3 lossyScale {
			get { return parentValue == null ? _localScale : Vector3.Scale(parentValue.lossyScale, _localScale); }
		}

		public Vector3 position {
			get { return parentValue == null ? _localPosition : parentValue.TransformPoint(_localPosition); }
			set { _localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentValue == null ? _localRotation : parentValue.rotation * _localRotation; }
			set {
				Quaternion q = value.Normalized();
				_localRotation = parentValue == null ? q : (Quaternion.Inverse(parentValue.rotation) * q).Normalized();
			}
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return _localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint (Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

		public Vector3 InverseTransformPoint (Vector3 p) {
			return Divide(Quaternion.Inverse(rotation) * (p - position), lossyScale);
		}

		/// <summary>
		/// Turns by the given Euler angles about the local axes.
		/// </summary>
		public void Rotate (Vector3 eulerAngles) { localRotation = _localRotation * Quaternion.Euler(eulerAngles); }

		/// <summary>
		/// Turns about a world axis through a world point, moving and rotating.
		/// </summary>
		public void RotateAround (Vector3 point, Vector3 axis, float angle) {
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		/// <summary>
		/// Points the forward (z) axis at the target, keeping world up.
		/// </summary>
		public void LookAt (Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up); }

		static Vector3 Divide (Vector3 v, Vector3 s) {
			return new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);
		}
	}
}
