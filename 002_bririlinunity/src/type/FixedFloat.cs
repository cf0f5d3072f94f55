/*
 * Stores a signed decimal number with two fractional digits as a count of hundredths in one long,
 * so 3.07 is held as 307. Constructors, conversions and the Integer and Decimal properties split
 * that count into a whole part and a hundredths part, or rebuild it from them, and both parts
 * carry the same sign. Arithmetic and comparison operators work on the count directly or scale
 * int, long and float operands by 100. Results are truncated toward zero. The implicit conversion
 * from float, and +, - and == with a float operand, first push the float 0.1 of a hundredth away
 * from zero. Text goes through ToString and Parse, and the binary form is the raw long written and
 * read through StreamUtil.
 */
using System;
using bririlin.unity.util;

using java.io;

namespace bririlin.unity.type
{
	public struct FixedFloat : ISerializable, IComparable
	{
		/// <summary>
		/// Signed count of hundredths: 3.07 is 307 and -0.05 is -5. Every operator, property and
		/// the serialized form reads only this field.
		/// </summary>
		private long value_;
	    
		public int Integer
		{
			// Integer division truncates toward zero, so -1.75 (-175) gives -1. Decimal gives -75,
			// because the C# remainder takes the sign of the dividend.
			get{return (int)(value_ / 100);}
			set{
				// Keeps the old hundredths magnitude and takes the sign from the new whole part.
				// For 3.50, setting Integer = -2 gives 2*100 + 50 = 250, which is then negated to
				// -250.
				value_ = Math.Abs(value) * 100 + Math.Abs(value_) % 100;
				if (value < 0)
				{
					value_ *= -1;
				}
		    }
		}
		public int Decimal
		{
			get{return (int)(value_ % 100);}
			set{
				// Keeps the whole magnitude and adds |value| without reducing it mod 100. For
				// 3.50, Decimal = 7 gives 307, while Decimal = 150 gives 450 (4.50). A negative
				// value makes the whole number negative.
				value_ = Math.Abs(value_) / 100 * 100 + Math.Abs(value);
				if (value < 0)
				{
					value_ *= -1;
				}
		    }
		}
		
		/// <summary>
		/// Raw hundredths with no checks; this is the same quantity that Serialize writes.
		/// </summary>
		public long Value
		{
			get{return value_;}
			set{value_ = value;}
		}
		
		public static explicit operator int(FixedFloat v)
		{
			// Truncates toward zero in the same way as Integer: -1.75 becomes -1.
			return (int)(v.value_ / 100);
		}
	    
		public static implicit operator float(FixedFloat v)
		{
			return (float)v.value_ / 100;
		}
	    
		public static implicit operator FixedFloat(int v)
		{
			return new FixedFloat(v, 0);
		}
	    
		public static implicit operator FixedFloat(float v)
		{
			// The whole part and the hundredths are split from |v| and both given the sign of v,
			// so the two-part constructor rebuilds one signed count. The extra 0.1 lifts products
			// that float multiplication leaves just under a whole hundredth. For -2.29f: the whole
			// part is -2, the hundredths are 229 % 100 = 29, made -29, and the result is -229.
			int sign = 1;
			if (v < 0.0f)
			{
				sign = -1;
			}
			return new FixedFloat((int)Math.Abs(v) * sign, (int)(Math.Abs(v) * 100 + 0.1f) % 100 * sign);
		}

	    public FixedFloat(int value)
	    {
	        value_ = value * 100;
	    }
	    
	    public FixedFloat(float value)
	    {
	        // Truncates value*100 toward zero without the 0.1 nudge that the implicit float
	        // conversion adds.
	        value_ = (long)(value * 100);
	    }
	    
	    public FixedFloat(int intValue, int decimalValue)
	    {
	        // The magnitudes are combined and the result is negated if either part is negative. So
	        // (-1, 25) and (1, -25) both give -125, and (0, -5) gives -0.05. decimalValue is
	        // reduced mod 100, so 150 keeps only 50.
	        value_ = Math.Abs(intValue) * 100 + Math.Abs(decimalValue) % 100;
			if (intValue < 0 || decimalValue < 0)
			{
				value_ *= -1;
			}
	    }
	    
	    public static int operator +(int left, FixedFloat right)
	    {
			// Adds only the truncated whole part: 5 + 1.75 gives 6, and 5 + (-0.5) gives 5.
			left += right.Integer;
			return left;
		}
	    public static long operator +(long left, FixedFloat right)
	    {
			left += right.Integer;
			return left;
		}
	    public static float operator +(float left, FixedFloat right)
	    {
			left += ((float)right.value_ / 100);
			return left;
		}
	    public static FixedFloat operator +(FixedFloat left, int right)
	    {
	    	left.value_ += right * 100;
			return left;
		}
	    public static FixedFloat operator +(FixedFloat left, long right)
	    {
	    	left.value_ += right * 100;
			return left;
		}
	    public static FixedFloat operator +(FixedFloat left, float right)
	    {
	    	// right is scaled to hundredths and pushed 0.1 away from zero before truncation, so
	    	// 0.25f adds 25 even when the float product lands just below 25.
	    	left.value_ += (long)(right * 100f + (right < 0 ? -0.1f : 0.1f));
			return left;
		}
	    public static FixedFloat operator +(FixedFloat left, FixedFloat right)
	    {
	    	left.value_ += right.value_;
			return left;
		}

	    
	    public static int operator -(int left, FixedFloat right)
	    {
			left -= right.Integer;
			return left;
		}
	    public static long operator -(long left, FixedFloat right)
	    {
			left -= right.Integer;
			return left;
		}
	    public static float operator -(float left, FixedFloat right)
	    {
			left -= ((float)right.value_ / 100);
			return left;
		}
	    public static FixedFloat operator -(FixedFloat left, int right)
	    {
	    	left.value_ -= right * 100;
			return left;
		}
	    public static FixedFloat operator -(FixedFloat left, long right)
	    {
	    	left.value_ -= right * 100;
			return left;
		}
	    public static FixedFloat operator -(FixedFloat left, float right)
	    {
	    	left.value_ -= (long)(right * 100f + (right < 0 ? -0.1f : 0.1f));
			return left;
		}
	    public static FixedFloat operator -(FixedFloat left, FixedFloat right)
	    {
	    	left.value_ -= right.value_;
			return left;
		}

	    
	    public static int operator *(int left, FixedFloat right)
	    {
			// The product is formed in long, because value_ is long, and truncated after the
			// division: 3 * 1.50 = 450 / 100 = 4.
			left = (int)(left * right.value_ / 100);
			return left;
		}
	    public static long operator *(long left, FixedFloat right)
	    {
			left = left * right.value_ / 100;
			return left;
		}
	    public static float operator *(float left, FixedFloat right)
	    {
			left = left * right.value_ / 100f;
			return left;
		}
	    public static FixedFloat operator *(FixedFloat left, int right)
	    {
	    	left.value_ *= right;
			return left;
		}
	    public static FixedFloat operator *(FixedFloat left, long right)
	    {
	    	left.value_ *= right;
			return left;
		}
	    public static FixedFloat operator *(FixedFloat left, float right)
	    {
	    	left.value_ = (long)(left.value_ * right);
			return left;
		}
	    public static FixedFloat operator *(FixedFloat left, FixedFloat right)
	    {
	    	// Dividing the product by 100 keeps the result in hundredths and drops any third
	    	// digit: 1.50 * 2.25 = 33750 / 100 = 337, which is 3.37.
	    	left.value_ = left.value_ * right.value_ / 100;
			return left;
		}

	    
	    public static int operator /(int left, FixedFloat right)
	    {
			// left is scaled to hundredths first, so the quotient is a plain number: 3 / 1.50 =
			// 300 / 150 = 2. A zero right throws DivideByZeroException.
			left = (int)(left * 100 / right.value_);
			return left;
		}
	    public static long operator /(long left, FixedFloat right)
	    {
			left = left * 100 / right.value_;
			return left;
		}
	    public static float operator /(float left, FixedFloat right)
	    {
			// Float division, so a zero right gives infinity or NaN instead of throwing.
			left = left * 100 / right.value_;
			return left;
		}
	    public static FixedFloat operator /(FixedFloat left, int right)
	    {
	    	// Integer division of the count truncates toward zero: 1.00 / 3 = 33, which is 0.33.
	    	// Dividing by 0 throws.
	    	left.value_ /= right;
			return left;
		}
	    public static FixedFloat operator /(FixedFloat left, long right)
	    {
	    	left.value_ /= right;
			return left;
		}
	    public static FixedFloat operator /(FixedFloat left, float right)
	    {
	    	left.value_ = (long)(left.value_ / right);
			return left;
		}
	    public static FixedFloat operator /(FixedFloat left, FixedFloat right)
	    {
	    	// The dividend is scaled by 100 so the quotient stays in hundredths: 1.00 / 3.00 =
	    	// 10000 / 300 = 33, which is 0.33. A zero divisor throws DivideByZeroException.
	    	left.value_ = left.value_ * 100 / right.value_;
			return left;
		}

	    
	    public static FixedFloat operator ++(FixedFloat v)
	    {
			// Steps by one whole unit (100 hundredths), not by one hundredth.
			v.value_ += 100;
			return v;
		}
	    public static FixedFloat operator --(FixedFloat v)
	    {
			v.value_ -= 100;
			return v;
		}


	    public static bool operator ==(FixedFloat left, int right)
	    {
			return left.value_ == right * 100;
		}
		public static bool operator !=(FixedFloat left, int right)
		{
			return !(left == right);
		}
		
		public static bool operator ==(FixedFloat left, long right)
		{
			return left.value_ == right * 100;
		}
		public static bool operator !=(FixedFloat left, long right)
		{
			return !(left == right);
		}
		
		public static bool operator ==(FixedFloat left, float right)
		{
			// Uses the same 0.1-away-from-zero scaling as + with a float, so 1.25 == 1.25f
			// compares 125 with 125.
			return left.value_ == (long)(right * 100.0f + (right < 0 ? -0.1f : 0.1f));
		}
		public static bool operator !=(FixedFloat left, float right)
		{
			return !(left == right);
		}
		
		public static bool operator ==(FixedFloat left, FixedFloat right)
		{
			return left.value_ == right.value_;
		}
		public static bool operator !=(FixedFloat left, FixedFloat right)
		{
			return !(left == right);
		}
		
	    public static bool operator <(FixedFloat left, int right)
	    {
			return left.value_ < right * 100;
		}
	    public static bool operator <(FixedFloat left, long right)
	    {
			return left.value_ < right * 100;
		}
	    public static bool operator <(FixedFloat left, float right)
	    {
			// Compares the count, converted to float, with right*100 without the nudge that ==
			// applies. As a result, == and the ordering operators treat float operands
			// differently.
			return left.value_ < right * 100.0f;
		}
	    public static bool operator <(FixedFloat left, FixedFloat right)
	    {
			return left.value_ < right.value_;
		}

	    public static bool operator >(FixedFloat left, int right)
	    {
			return left.value_ > right * 100;
		}
	    public static bool operator >(FixedFloat left, long right)
	    {
			return left.value_ > right * 100;
		}
	    public static bool operator >(FixedFloat left, float right)
	    {
			return left.value_ > right * 100.0f;
		}
	    public static bool operator >(FixedFloat left, FixedFloat right)
	    {
			return left.value_ > right.value_;
		}

	    public static bool operator <=(FixedFloat left, int right)
	    {
			return left.value_ <= right * 100;
		}
	    public static bool operator <=(FixedFloat left, long right)
	    {
			return left.value_ <= right * 100;
		}
	    public static bool operator <=(FixedFloat left, float right)
	    {
			return left.value_ <= right * 100.0f;
		}
	    public static bool operator <=(FixedFloat left, FixedFloat right)
	    {
			return left.value_ <= right.value_;
		}

	    public static bool operator >=(FixedFloat left, int right)
	    {
			return left.value_ >= right * 100;
		}
	    public static bool operator >=(FixedFloat left, long right)
	    {
			return left.value_ >= right * 100;
		}
	    public static bool operator >=(FixedFloat left, float right)
	    {
			return left.value_ >= right * 100.0f;
		}
	    public static bool operator >=(FixedFloat left, FixedFloat right)
	    {
			return left.value_ >= right.value_;
		}
		
		public override string ToString()
		{
			// The sign is written on its own because Integer of -0.05 is 0 and would lose it.
			// Magnitudes are printed, and hundredths below 10 are zero-padded, so -5 prints as
			// "-0.05" and 350 prints as "3.50".
			string sign = "";
			if(value_ < 0)
			{
				sign = "-";
			}
			string result;
			if(Math.Abs(Decimal) < 10)
			{
				result = sign + Math.Abs(Integer) + ".0" + Math.Abs(Decimal);
			}
			else
			{
				result = sign + Math.Abs(Integer) + "." + Math.Abs(Decimal);
			}
			return result;
		}
		
		public void Serialize(OutputStream stream)
		{
			// Writes the raw count. Deserialize reads back the same single long, so the two must
			// stay in step.
			StreamUtil.WriteLong(stream, value_);
		}

		public void Deserialize(InputStream stream)
		{
			value_ = StreamUtil.ReadLong(stream);
		}
		
	    public override int GetHashCode()
	    {
	        // Hashes the count, which matches == between two FixedFloat values.
	        return value_.GetHashCode();
	    }

	    public override bool Equals(object obj)
	    {
	      // Boxed int, long and float values are compared with the matching == overloads. Anything
	      // else, null included, falls through to ValueType.Equals.
	      if (obj is int)
	      {
	        return this == (int)obj;
	      }
	      if (obj is long)
	      {
	        return this == (long)obj;
	      }
	      if (obj is float)
	      {
	        return this == (float)obj;
	      }
	      if (obj is FixedFloat)
	      {
	        return this == (FixedFloat)obj;
	      }
	      return base.Equals(obj);
  	    }
	    
	    public int CompareTo(FixedFloat other)
	    {
	      if (value_ > other.value_)
	      {
	        return 1;
	      }
	      if (value_ < other.value_)
	      {
	        return -1;
	      }
	      return 0;
	    }
	    
	    /// <summary>
	    /// Returns 1 or -1 only when a boxed int, long, float or FixedFloat differs from this
	    /// value. Equal values, null and any other type all give 0.
	    /// </summary>
	    public int CompareTo(object obj)
	    {
	      if (obj is int)
	      {
	        int v = (int)obj;
	        if (this > v)
	        {
	          return 1;
	        }
	        if (this < v)
	        {
	          return -1;
	        }
	      }
	      if (obj is long)
	      {
	        long v = (long)obj;
	        if (this > v)
	        {
	          return 1;
	        }
	        if (this < v)
	        {
	          return -1;
	        }
	      }
	      if (obj is float)
	      {
	        float v = (float)obj;
	        if (this > v)
	        {
	          return 1;
	        }
	        if (this < v)
	        {
	          return -1;
	        }
	      }
	      if (obj is FixedFloat)
	      {
	        FixedFloat v = (FixedFloat)obj;
	        if (value_ > v.value_)
	        {
	          return 1;
	        }
	        if (value_ < v.value_)
	        {
	          return -1;
	        }
	      }
	      return 0;
	    }

		public static FixedFloat Parse(string s)
		{
			// Only the first two dot-separated pieces are used, so "1.2.3" reads as 1.20.
			string[] parts = s.Split('.');
			if(parts.Length == 1)
			{
				return new FixedFloat(int.Parse(parts[0]), 0);
			}
			// The decimals are read as hundredths ("1.5" is 1.50) and take the sign of the whole
			// text, which int.Parse loses for "-0".
			int hundredths = int.Parse((parts[1] + "0").Substring(0, 2));
			// For "-2.05": the whole part is -2, and the hundredths "050" are cut to "05" = 5 and
			// negated to -5, so the constructor gives -205.
			return new FixedFloat(int.Parse(parts[0]), parts[0].StartsWith("-") ? -hundredths : hundredths);
		}
		
		public static bool TryParse(string s, out FixedFloat result)
		{
			// result is left at 0 on failure. Any exception from Parse makes this return false: a
			// non-numeric part, a null string, or a trailing dot as in "3.", which is too short
			// for the two-digit cut.
			result = 0;
			try{
				result = Parse(s);
				return true;
			}catch{
				return false;
			}
		}
	}
}
