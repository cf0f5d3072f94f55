/*
 * Creates integer identifiers that can find their own field name. Each Id records the type
 * reflected by the method one stack frame up, unless a type is passed in. Its Key is
 * "TypeFullName.Value", or "" when Value is -1, and is shared through Regist. Name is found by
 * scanning the public static fields of that type for this exact instance. Equality and hashing use
 * Value alone.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using java.io;
using bririlin.unity.util;
namespace bririlin.unity.ui {
public class Id : ISerializable {
	/// <summary>
	/// Regist looks strings up here, so equal strings are replaced by the first instance added.
	/// </summary>
	static List<string> cache_ = new List<string>();
	internal static Id Empty = new Id( -1, null );
	private string name_;
	private Type type_;
	public string Name {
		get {
			// Worked out once and then cached; if no field holds this instance, it stays
			// "Unknown".
			if( this.name_ == null ) {
				this.name_ = "Unknown";
				if( this.type_ != null ) {
					foreach( FieldInfo fi in this.type_.GetFields(
					  BindingFlags.Static | BindingFlags.Public |
					  BindingFlags.FlattenHierarchy ) ) {
						if( fi.GetValue( null ) == (object)this ) {
							this.name_ = fi.Name; } } }
			}
			return this.name_;
		}
	}
	public string Type { get; private set; }
	public string Key { get; private set; }
	public int Value { get; private set; } = -1;
	/// <summary>
	/// The type is taken from the caller of this constructor, which is usually the class whose
	/// static field is being set.
	/// </summary>
	public Id() : this( -1, new StackFrame( 1 ).GetMethod()?.ReflectedType ) {
	}
	public Id( int id ) {
		StackFrame sf = new StackFrame( 1 );
		Type type = null;
		if( sf.GetMethod() != null ) {
			type = sf.GetMethod().ReflectedType;
		}
		Init( id, type );
	}
	public Id( int id, Type type ) {
		Init( id, type );
	}
	private void Init( int id, Type type ) {
		this.type_ = type;
		this.Value = id;
		this.Type = "";
		if( type != null ) {
			this.Type = type.FullName;
		}
		if( this.Value == -1 ) {
			this.Key = "";
			return;
		}
		if( type != null ) {
			// For example, Value 3 with type Foo.Bar gives the Key "Foo.Bar.3".
			this.Key += this.Type + ".";
		}
		this.Key = Regist( this.Key + this.Value );
	}
	public static bool operator ==( Id a, int b ) {
		return a.Value == b;
	}
	public static bool operator !=( Id a, int b ) {
		return a.Value != b;
	}
	public static bool operator ==( Id a, Id b ) {
		// Null equals only null.
		if( (object)a == null || (object)b == null ) return (object)a == (object)b;
		return a.Value == b.Value;
	}
	public static bool operator !=( Id a, Id b ) {
		return !( a == b );
	}
	public static implicit operator int( Id id ) {
		return id.Value;
	}
	public override string ToString() {
		// For example, Name "Ok", Value 3 and Type "Foo.Bar" give "Bar.Ok(3)".
		string text = this.Name + "(" + this.Value + ")";
		if( this.Type != null ) {
			int dot = this.Type.LastIndexOf( '.' );
			if( dot != -1 ) {
				text = this.Type.Substring( dot + 1 ) + "." + text; } }
		return text;
	}
	public void Serialize( OutputStream stream ) {
		StreamUtil.WriteString( stream, Name );
		StreamUtil.WriteString( stream, Type );
		StreamUtil.WriteString( stream, Key );
		StreamUtil.WriteInt( stream, Value );
	}
	public void Deserialize( InputStream stream ) {
		// The name goes straight into name_, so Name does not search the fields again after
		// deserializing.
		name_ = Regist( StreamUtil.ReadString( stream ) );
		this.Type = Regist( StreamUtil.ReadString( stream ) );
		this.Key = Regist( StreamUtil.ReadString( stream ) );
		this.Value = StreamUtil.ReadInt( stream );
	}
	private static string Regist( string s ) {
		if( s == null ) return null;
		// This is a linear search, so each call costs time in proportion to the number of strings
		// cached so far.
		int index = cache_.IndexOf( s );
		if( index != -1 ) {
			s = cache_[index];
		} else {
			cache_.Add( s );
		}
		return s;
	}
	public override bool Equals( object obj ) {
		// A boxed int equal to Value counts as equal, which matches the int operators.
		if( obj is int ) {
			return ((int)obj == this.Value);
		} else if( obj is Id ) {
			return ((Id)obj).Value == this.Value;
		} else {
			return base.Equals( obj );
		}
	}
	public override int GetHashCode() {
		return this.Value;
	}
}
}
