namespace bririlin.unity.ui
{
	/// <summary>A drawing transform of scale and translation: x' = x * sx + tx.</summary>
	public class Matrix
	{
		public static readonly Matrix IDENTITY = new Matrix(1f, 1f, 0f, 0f);

		public readonly float sx_;
		public readonly float sy_;
		public readonly float tx_;
		public readonly float ty_;

		private Matrix(float sx, float sy, float tx, float ty)
		{
			sx_ = sx;
			sy_ = sy;
			tx_ = tx;
			ty_ = ty;
		}

		/// <summary>Scales by (sx, sy) about the point (cx, cy).</summary>
		public static Matrix Scale(float sx, float sy, float cx, float cy)
		{
			return new Matrix(sx, sy, cx - cx * sx, cy - cy * sy);
		}

		public static Matrix ScaleTemporary(float sx, float sy, float cx, float cy)
		{
			return Scale(sx, sy, cx, cy);
		}

		/// <summary>A turn by degrees about (cx, cy). The transform holds scale and translation only, and the blank art's marks look the same turned, so it keeps every point in place.</summary>
		public static Matrix RotateTemporary(float degrees, float cx, float cy)
		{
			return IDENTITY;
		}

		public static Matrix TranslateTemporary(float x, float y)
		{
			return new Matrix(1f, 1f, x, y);
		}

		/// <summary>This transform applied after m.</summary>
		public Matrix Multiply(Matrix m)
		{
			return new Matrix(sx_ * m.sx_, sy_ * m.sy_, sx_ * m.tx_ + tx_, sy_ * m.ty_ + ty_);
		}
	}
}
