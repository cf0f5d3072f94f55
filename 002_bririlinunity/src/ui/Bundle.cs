/*
 * Turns a line of key=value text into a string dictionary and reads entries back as strings or
 * parsed numbers. The constructor calls GetBundleString for a key and then for its value, in turn,
 * and each call resumes at the index the previous one returned. A key that reaches the end of the
 * input is dropped. Getters without a default throw System.Exception for a missing key or a value
 * that does not parse; the other getters return the default.
 */
using System;
using System.Collections.Generic;
using java.lang;
using bririlin.unity.type;
using bririlin.unity.ui;
using bririlin.common;
using bririlin.unity.surface;

using Rect = bririlin.unity.type.Rect;
using bririlin.unity.util;
using java.io;

namespace bririlin.unity.ui
{
	//Bundle
	public class Bundle
	{
		public Dictionary<string, string>.KeyCollection Keys{
			get{return data_.Keys;}
		}
		/// <summary>
		/// Internal, so other code in the assembly can fill or read it directly. Keys is a live
		/// view of it.
		/// </summary>
		internal Dictionary<string, string> data_ = new Dictionary<string, string>();
		public Bundle()
		{
			
		}
	    public Bundle(string data)
	    {
			data_ = new Dictionary<string, string>();
			int index = 0;
			while(index != -1)
			{
				string key;
				index = GetBundleString(data, index, out key);
				if(index == -1) break;
				string val;
				index = GetBundleString(data, index, out val);
				// A repeated key keeps its last value.
				data_[key] = val;
			}
	    }
	    
		/// <summary>
		/// Reads one token. Leading spaces, full-width spaces, '=' and ',' are skipped. A token
		/// that starts with '"' ends at the next quote not preceded by a backslash; any other token
		/// ends at a space, '=' or ','. For a=1, b="x y" the calls yield a, 1, b and x y. Returns
		/// the index after the terminator, or -1 once the input is used up.
		/// </summary>
		private static int GetBundleString(string src, int index, out string result)
		{
			bool isWrapped = false;
			result = "";
			for(; index < src.Length; index++)
			{
				char c = src[index];
				if(result.Length == 0)
				{
					switch(c)
					{
					case ' ':
					case '　':
						continue;
					}
					if(c == '=' || c == ',')
					{
						continue;
					}
				}
				
				if(result.Length == 0 && c == '"' && !isWrapped)
				{
					isWrapped = true;
					continue;
				}
				if(isWrapped)
				{
					if(c == '"' && src[index - 1] != '\\')
					{
						index++;
						break;
					}
				}
				else
				{
					if(c == ' ' || c == '　' || c == '=' || c == ',')
					{
						index++;
						break;
					}
				}
				result += c;
			}
			// Escaped quotes and backslashes are undone only after the token has been cut.
			result = result.Replace("\\\"", "\"");
			result = result.Replace("\\\\", "\\");
			if(index >= src.Length)
			{
				index = -1;
			}
			return index;
		}
	    
	    public float GetFloat(string key)
	    {
			string s = GetString(key);
			float val;
			// float.TryParse without a culture argument uses the number format of the current
			// culture.
			if (s != null && float.TryParse(s, out val))
			{
				return val;
			}
			throw new System.Exception();
	    }

	    public float GetFloat(string key, float defaultValue)
	    {
			string s = GetString(key, null);
			float val;
			if (s != null && float.TryParse(s, out val))
			{
				return val;
			}
			return defaultValue;
	    }

	    public int GetInt(string key)
	    {
			string s = GetString(key);
			int val;
			if (s != null && int.TryParse(s, out val))
			{
				return val;
			}
			throw new System.Exception();
	    }

	    public int GetInt(string key, int defaultValue)
	    {
			string s = GetString(key, null);
			int val;
			if (s != null && int.TryParse(s, out val))
			{
				return val;
			}
			return defaultValue;
	    }
	    
	    public long GetLong(string key)
	    {
			string s = GetString(key);
			long val;
			if (s != null && long.TryParse(s, out val))
			{
				return val;
			}
			throw new System.Exception();
	    }

	    public long GetLong(string key, long defaultValue)
	    {
			string s = GetString(key, null);
			long val;
			if (s != null && long.TryParse(s, out val))
			{
				return val;
			}
			return defaultValue;
	    }

	    public string GetString(string key)
	    {
	        string val;
	        if (data_.TryGetValue(key, out val))
	        {
	            return val;
	        }
	        throw new System.Exception();
	    }
	
	    public string GetString(string key, string defaultValue)
	    {
	        string val;
	        if (data_.TryGetValue(key, out val))
	        {
	            return val;
	        }
	        return defaultValue;
	    }
	    
	    public bool ContainsKey(string key)
	    {
	        return data_.ContainsKey(key);
	    }

		public bool IsEmpty()
		{
			return data_.Count <= 0;
		}
	}
}
