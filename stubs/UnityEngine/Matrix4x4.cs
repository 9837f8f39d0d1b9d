// Stand-in for UnityEngine.Matrix4x4 (real math, only the members this project calls).
using System;

namespace UnityEngine
{
	/// <summary>
	/// A 4x4 matrix; mRC is row R, column C, and points are column vectors (M * p).
	/// </summary>
	public struct Matrix4x4
	{
		public float m00, m01, m02, m03;
		public float m10, m11, m12, m13;
		public float m20, m21, m22, m23;
		public float m30, m31, m32, m33;

		/// <summary>
		/// Translation * rotation * scale: scales, then rotates, then moves a point.
		/// </summary>
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			float k = n > 0f ? 2f / n : 0f;
			float xx = q.x * q.x * k, yy = q.y * q.y * k, zz = q.z * q.z * k;
			float xy = q.x * q.y * k, xz = q.x * q.z * k, yz = q.y * q.z * k;
			float wx = q.w * q.x * k, wy = q.w * q.y * k, wz = q.w * q.z * k;
			Matrix4x4 m = new Matrix4x4();
			m.m00 = (1f - yy - zz) * s.x;
			m.m10 = (xy + wz) * s.x;
			m.m20 = (xz - wy) * s.x;
			m.m01 = (xy - wz) * s.y;
			m.m11 = (1f - xx - zz) * s.y;
			m.m21 = (yz + wx) * s.y;
			m.m02 = (xz + wy) * s.z;
			m.m12 = (yz - wx) * s.z;
			m.m22 = (1f - xx - yy) * s.z;
			m.m03 = pos.x;
			m.m13 = pos.y;
			m.m23 = pos.z;
			m.m33 = 1f;
			return m;
		}

		/// <summary>
		/// The inverse matrix, or all zeros when this one cannot be inverted.
		/// </summary>
		public Matrix4x4 inverse
		{
			get
			{
				double[] a = ToArray();
				double[] inv = new double[16];
				// Cofactor expansion through the 2x2 minors of the top and bottom row pairs.
				double s0 = a[0] * a[5] - a[1] * a[4];
				double s1 = a[0] * a[6] - a[2] * a[4];
				double s2 = a[0] * a[7] - a[3] * a[4];
				double s3 = a[1] * a[6] - a[2] * a[5];
				double s4 = a[1] * a[7] - a[3] * a[5];
				double s5 = a[2] * a[7] - a[3] * a[6];
				double c5 = a[10] * a[15] - a[11] * a[14];
				double c4 = a[9] * a[15] - a[11] * a[13];
				double c3 = a[9] * a[14] - a[10] * a[13];
				double c2 = a[8] * a[15] - a[11] * a[12];
				double c1 = a[8] * a[14] - a[10] * a[12];
				double c0 = a[8] * a[13] - a[9] * a[12];
				double det = s0 * c5 - s1 * c4 + s2 * c3 + s3 * c2 - s4 * c1 + s5 * c0;
				if (det == 0.0 || double.IsNaN(det) || double.IsInfinity(det))
				{
					return new Matrix4x4();
				}
				double d = 1.0 / det;
				inv[0] = (a[5] * c5 - a[6] * c4 + a[7] * c3) * d;
				inv[1] = (-a[1] * c5 + a[2] * c4 - a[3] * c3) * d;
				inv[2] = (a[13] * s5 - a[14] * s4 + a[15] * s3) * d;
				inv[3] = (-a[9] * s5 + a[10] * s4 - a[11] * s3) * d;
				inv[4] = (-a[4] * c5 + a[6] * c2 - a[7] * c1) * d;
				inv[5] = (a[0] * c5 - a[2] * c2 + a[3] * c1) * d;
				inv[6] = (-a[12] * s5 + a[14] * s2 - a[15] * s1) * d;
				inv[7] = (a[8] * s5 - a[10] * s2 + a[11] * s1) * d;
				inv[8] = (a[4] * c4 - a[5] * c2 + a[7] * c0) * d;
				inv[9] = (-a[0] * c4 + a[1] * c2 - a[3] * c0) * d;
				inv[10] = (a[12] * s4 - a[13] * s2 + a[15] * s0) * d;
				inv[11] = (-a[8] * s4 + a[9] * s2 - a[11] * s0) * d;
				inv[12] = (-a[4] * c3 + a[5] * c1 - a[6] * c0) * d;
				inv[13] = (a[0] * c3 - a[1] * c1 + a[2] * c0) * d;
				inv[14] = (-a[12] * s3 + a[13] * s1 - a[14] * s0) * d;
				inv[15] = (a[8] * s3 - a[9] * s1 + a[10] * s0) * d;
				return FromArray(inv);
			}
		}

		/// <summary>
		/// Transforms a point with the full matrix, including the divide by w (for projections).
		/// </summary>
		public Vector3 MultiplyPoint(Vector3 p)
		{
			float px = m00 * p.x + m01 * p.y + m02 * p.z + m03;
			float py = m10 * p.x + m11 * p.y + m12 * p.z + m13;
			float pz = m20 * p.x + m21 * p.y + m22 * p.z + m23;
			float pw = m30 * p.x + m31 * p.y + m32 * p.z + m33;
			pw = 1f / pw;
			return new Vector3(px * pw, py * pw, pz * pw);
		}

		/// <summary>
		/// Transforms a point by the top three rows only (an affine transform, no divide).
		/// </summary>
		public Vector3 MultiplyPoint3x4(Vector3 p)
		{
			return new Vector3(
				m00 * p.x + m01 * p.y + m02 * p.z + m03,
				m10 * p.x + m11 * p.y + m12 * p.z + m13,
				m20 * p.x + m21 * p.y + m22 * p.z + m23);
		}

		/// <summary>
		/// The transform b followed by the transform a.
		/// </summary>
		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			double[] x = a.ToArray();
			double[] y = b.ToArray();
			double[] r = new double[16];
			for (int row = 0; row < 4; row++)
			{
				for (int col = 0; col < 4; col++)
				{
					double sum = 0.0;
					for (int k = 0; k < 4; k++)
					{
						sum += x[row * 4 + k] * y[k * 4 + col];
					}
					r[row * 4 + col] = sum;
				}
			}
			return FromArray(r);
		}

		/// <summary>
		/// The sixteen entries row by row.
		/// </summary>
		private double[] ToArray()
		{
			return new double[]
			{
				m00, m01, m02, m03,
				m10, m11, m12, m13,
				m20, m21, m22, m23,
				m30, m31, m32, m33
			};
		}

		private static Matrix4x4 FromArray(double[] a)
		{
			Matrix4x4 m = new Matrix4x4();
			m.m00 = (float)a[0]; m.m01 = (float)a[1]; m.m02 = (float)a[2]; m.m03 = (float)a[3];
			m.m10 = (float)a[4]; m.m11 = (float)a[5]; m.m12 = (float)a[6]; m.m13 = (float)a[7];
			m.m20 = (float)a[8]; m.m21 = (float)a[9]; m.m22 = (float)a[10]; m.m23 = (float)a[11];
			m.m30 = (float)a[12]; m.m31 = (float)a[13]; m.m32 = (float)a[14]; m.m33 = (float)a[15];
			return m;
		}
	}
}
