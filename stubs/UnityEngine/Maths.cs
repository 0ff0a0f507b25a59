// A stand-in for the engine's maths types: only the members that the game calls.
using System;

namespace UnityEngine {

	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y){
			this.x = x;
			this.y = y;
		}

		public static Vector2 up { get { return new Vector2(0, 1); } }
		public static Vector2 right { get { return new Vector2(1, 0); } }

		public static Vector2 operator -(Vector2 v){
			return new Vector2(-v.x, -v.y);
		}

		public static Vector2 operator *(Vector2 v, float f){
			return new Vector2(v.x * f, v.y * f);
		}

		public static implicit operator Vector2(Vector3 v){
			return new Vector2(v.x, v.y);
		}

		public static implicit operator Vector3(Vector2 v){
			return new Vector3(v.x, v.y, 0);
		}

		public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta){
			float dx = target.x - current.x, dy = target.y - current.y;
			float d = (float)Math.Sqrt(dx * dx + dy * dy);
			if(d <= maxDistanceDelta){
				return target;
			}
			return new Vector2(current.x + dx / d * maxDistanceDelta, current.y + dy / d * maxDistanceDelta);
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z){
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }

		public static Vector3 operator +(Vector3 a, Vector3 b){
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b){
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		/// <summary>
		/// A critically damped spring towards target that reaches it in about smoothTime seconds.
		/// </summary>
		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime){
			return new Vector3(Damp(current.x, target.x, ref currentVelocity.x, smoothTime),
				Damp(current.y, target.y, ref currentVelocity.y, smoothTime),
				Damp(current.z, target.z, ref currentVelocity.z, smoothTime));
		}

		/// <summary>
		/// Unlike Unity's SmoothDamp, which puts the result on the target when a step would pass
		/// it, this never checks for overshoot.
		/// </summary>
		static float Damp(float current, float target, ref float velocity, float smoothTime){
			float omega = 2 / smoothTime, x = omega * Time.deltaTime;
			float decay = 1 / (1 + x + .48f * x * x + .235f * x * x * x);
			float change = current - target, push = (velocity + omega * change) * Time.deltaTime;
			velocity = (velocity - omega * push) * decay;
			return target + (change + push) * decay;
		}
	}

	public struct Quaternion {
		public static Quaternion identity { get { return new Quaternion(); } }
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1){
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public struct Bounds {
		public Vector3 center, extents;

		public Bounds(Vector3 center, Vector3 size){
			this.center = center;
			extents = new Vector3(size.x / 2, size.y / 2, size.z / 2);
		}
	}

	public static class Mathf {
		public static float Abs(float f){
			return Math.Abs(f);
		}
	}

	public static class Random {
		static System.Random generator = new System.Random();

		public static void InitState(int seed){
			generator = new System.Random(seed);
		}

		/// <summary>
		/// A whole number from min up to max, max left out.
		/// </summary>
		public static int Range(int min, int max){
			return generator.Next(min, max);
		}
	}
}
