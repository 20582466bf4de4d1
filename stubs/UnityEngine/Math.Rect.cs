// Stand-in for UnityEngine.Rect (2D rectangle).
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Rect : IEquatable<Rect>
	{
		float m_XMin;
		float m_YMin;
		float m_Width;
		float m_Height;

		public Rect(float x, float y, float width, float height) { m_XMin = x; m_YMin = y; m_Width = width; m_Height = height; }
		public Rect(Vector2 position, Vector2 size) { m_XMin = position.x; m_YMin = position.y; m_Width = size.x; m_Height = size.y; }
		public Rect(Rect source) { m_XMin = source.m_XMin; m_YMin = source.m_YMin; m_Width = source.m_Width; m_Height = source.m_Height; }

		public static Rect zero => new Rect(0f, 0f, 0f, 0f);
		public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax) { return new Rect(xmin, ymin, xmax - xmin, ymax - ymin); }

		public float x { get => m_XMin; set => m_XMin = value; }
		public float y { get => m_YMin; set => m_YMin = value; }
		public float width { get => m_Width; set => m_Width = value; }
		public float height { get => m_Height; set => m_Height = value; }
		public Vector2 position
		{
			get => new Vector2(m_XMin, m_YMin);
			set { m_XMin = value.x; m_YMin = value.y; }
		}
		public Vector2 size
		{
			get => new Vector2(m_Width, m_Height);
			set { m_Width = value.x; m_Height = value.y; }
		}
		public Vector2 center
		{
			get => new Vector2(x + m_Width / 2f, y + m_Height / 2f);
			set { m_XMin = value.x - m_Width / 2f; m_YMin = value.y - m_Height / 2f; }
		}
		public Vector2 min
		{
			get => new Vector2(xMin, yMin);
			set { xMin = value.x; yMin = value.y; }
		}
		public Vector2 max
		{
			get => new Vector2(xMax, yMax);
			set { xMax = value.x; yMax = value.y; }
		}
		public float xMin
		{
			get => m_XMin;
			set { float oldxmax = xMax; m_XMin = value; m_Width = oldxmax - m_XMin; }
		}
		public float yMin
		{
			get => m_YMin;
			set { float oldymax = yMax; m_YMin = value; m_Height = oldymax - m_YMin; }
		}
		public float xMax
		{
			get => m_Width + m_XMin;
			set => m_Width = value - m_XMin;
		}
		public float yMax
		{
			get => m_Height + m_YMin;
			set => m_Height = value - m_YMin;
		}

		public void Set(float x, float y, float width, float height) { m_XMin = x; m_YMin = y; m_Width = width; m_Height = height; }

		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}
		public bool Contains(Vector3 point) { return Contains((Vector2)point); }
		public bool Contains(Vector3 point, bool allowInverse)
		{
			if (!allowInverse) return Contains(point);
			// For a negative width or height, Unity counts a point on the xMin or yMin edge (the
			// larger value) as inside and a point on xMax or yMax as outside. This stub sorts the
			// edges first, so it includes the smaller edge and excludes the larger one, and the
			// two can disagree for points exactly on an edge.
			float x0 = Math.Min(xMin, xMax), x1 = Math.Max(xMin, xMax), y0 = Math.Min(yMin, yMax), y1 = Math.Max(yMin, yMax);
			return point.x >= x0 && point.x < x1 && point.y >= y0 && point.y < y1;
		}
		public bool Overlaps(Rect other)
		{
			return other.xMax > xMin && other.xMin < xMax && other.yMax > yMin && other.yMin < yMax;
		}
		public bool Overlaps(Rect other, bool allowInverse)
		{
			Rect a = this;
			if (allowInverse)
			{
				a = Normalized(a);
				other = Normalized(other);
			}
			return a.Overlaps(other);
		}
		static Rect Normalized(Rect r)
		{
			return MinMaxRect(Math.Min(r.xMin, r.xMax), Math.Min(r.yMin, r.yMax), Math.Max(r.xMin, r.xMax), Math.Max(r.yMin, r.yMax));
		}

		public static bool operator ==(Rect lhs, Rect rhs) { return lhs.x == rhs.x && lhs.y == rhs.y && lhs.width == rhs.width && lhs.height == rhs.height; }
		public static bool operator !=(Rect lhs, Rect rhs) { return !(lhs == rhs); }
		public bool Equals(Rect other) { return this == other; }
		public override bool Equals(object other) { return other is Rect r && Equals(r); }
		public override int GetHashCode() { return x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1); }
		public override string ToString()
		{
			return "(x:" + x.ToString("F2", CultureInfo.InvariantCulture) + ", y:" + y.ToString("F2", CultureInfo.InvariantCulture) + ", width:" + width.ToString("F2", CultureInfo.InvariantCulture) + ", height:" + height.ToString("F2", CultureInfo.InvariantCulture) + ")";
		}
	}
}
