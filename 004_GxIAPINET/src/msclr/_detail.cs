/*
 * Converts managed strings into native character buffers whose lifetime is tied to a
 * marshal_context. Each marshal call allocates a copy, records the owning node in the context's
 * clean-up list and returns the raw pointer. Disposing the context disposes every node and so
 * frees every buffer, after which the pointers must not be used.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace msclr
{
	// safe boolean idiom
	internal struct _detail_class
	{
		public struct dummy_struct
		{
			public static readonly string dummy_string = "";
		}

		/// <summary>
		/// Truth is carried by whether the field is null or non-null, not by the string's content.
		/// </summary>
		public static string _safe_true = dummy_struct.dummy_string;
		public static string _safe_false = null;
	}
}

namespace msclr.interop
{
	internal class context_node_base
	{
		public static bool _Needs_Context = true;
	}

	internal class marshal_context : IDisposable
	{
		internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

		/// <summary>
		/// A native ANSI copy of the string that lives until the context is disposed.
		/// </summary>
		public unsafe sbyte* marshal_as(string _from_object)
		{
			sbyte* _to_object;
			// The node writes the buffer address into _to_object while it is being constructed, so
			// the pointer is set before it is returned.
			_clean_up_list.AddLast(new NativeBufferHandle(&_to_object, _from_object));
			return _to_object;
		}

		/// <summary>
		/// A native wide copy of the string that lives until the context is disposed.
		/// </summary>
		public unsafe char* marshal_as_wide(string _from_object)
		{
			char* _to_object;
			// Unlike marshal_as, a null string yields a null pointer here, because
			// StringToHGlobalUni returns IntPtr.Zero for null.
			_clean_up_list.AddLast(new HGlobalUnicodeString(&_to_object, _from_object));
			return _to_object;
		}

		private void DisposeCleanUpList()
		{
			LinkedList<object>.Enumerator enumerator = _clean_up_list.GetEnumerator();
			while (enumerator.MoveNext())
			{
				IDisposable objNode = enumerator.Current as IDisposable;
				if (objNode != null)
				{
					objNode.Dispose();
				}
			}
		}

		/// <summary>
		/// Dispose(false) frees nothing; native buffers are released only through an explicit
		/// Dispose.
		/// </summary>
		protected virtual void Dispose(bool bDisposing)
		{
			if (bDisposing)
			{
				DisposeCleanUpList();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	internal class NativeBufferHandle : context_node_base, IDisposable
	{
		private unsafe sbyte* _ptr;

		public unsafe NativeBufferHandle(sbyte** _to_object, string _from_object)
		{
			// Null is encoded as an empty string, and one extra byte holds the terminator; for
			// "abc" in an ASCII-compatible default encoding, 3 bytes go into a 4-byte array and
			// index 3 is set to 0.
			byte[] _bytes = Encoding.Default.GetBytes(_from_object ?? "");
			_ptr = (sbyte*)Module1.NewNativeArray(_bytes.Length + 1);
			Marshal.Copy(_bytes, 0, (IntPtr)_ptr, _bytes.Length);
			_ptr[_bytes.Length] = 0;
			*_to_object = _ptr;
		}

		private unsafe void FreeBuffer()
		{
			Module1.DeleteNativeArray(_ptr);
		}

		protected virtual void Dispose(bool bDisposing)
		{
			FreeBuffer();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	internal class HGlobalUnicodeString : context_node_base, IDisposable
	{
		private IntPtr _ip;

		public unsafe HGlobalUnicodeString(char** _to_object, string _from_object)
		{
			_ip = Marshal.StringToHGlobalUni(_from_object);
			*_to_object = (char*)_ip.ToPointer();
		}

		private void FreeString()
		{
			// This check covers the zero pointer produced for a null string.
			if (_ip != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(_ip);
			}
		}

		protected virtual void Dispose(bool bDisposing)
		{
			FreeString();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
