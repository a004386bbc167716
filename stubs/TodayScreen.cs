/*
 * Builds a connection point container and a connection point for __TodayScreen as raw vtables,
 * unlike a full COM server: the container's EnumConnectionPoints slot and the point's
 * GetConnectionInterface and GetConnectionPointContainer slots are null, EnumConnections has no
 * slot, and the container's AddRef and Release count nothing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace renviZa
{
	/// <summary>
	/// Stand-in for the TodayScreen control's COM server: a connection point container and its
	/// connection point for __TodayScreen, as real COM objects in unmanaged memory.
	/// </summary>
	public sealed class TodayScreen
	{
		delegate int QueryDelegate( IntPtr self, ref Guid iid, out IntPtr result );
		delegate int ReferenceDelegate( IntPtr self );
		delegate int AdviseDelegate( IntPtr self, IntPtr sink, out int cookie );
		delegate int UnadviseDelegate( IntPtr self, int cookie );

		const int CONNECT_E_NOCONNECTION = unchecked( (int)0x80040200 );
		static readonly List<Delegate> s_Delegates = new List<Delegate>();

		public readonly object Object;
		public readonly Dictionary<int, __TodayScreen> Sinks = new Dictionary<int, __TodayScreen>();
		public int References;
		int m_Cookie;

		public TodayScreen()
		{
			IntPtr point = Create( typeof( IConnectionPoint ).GUID,
				(ReferenceDelegate)( self => ++References ),
				(ReferenceDelegate)( self => --References ),
				null, null,
				(AdviseDelegate)( ( IntPtr self, IntPtr sink, out int cookie ) =>
				{
					cookie = ++m_Cookie;
					Sinks.Add( cookie, (__TodayScreen)Marshal.GetObjectForIUnknown( sink ) );
					return 0;
				} ),
				(UnadviseDelegate)( ( self, cookie ) => Sinks.Remove( cookie ) ? 0 : CONNECT_E_NOCONNECTION ) );
			ReferenceDelegate untracked = self => 1;
			Object = Marshal.GetObjectForIUnknown( Create( typeof( IConnectionPointContainer ).GUID,
				untracked, untracked, null,
				(QueryDelegate)( ( IntPtr self, ref Guid iid, out IntPtr result ) =>
				{
					result = typeof( __TodayScreen ).GUID == iid ? point : IntPtr.Zero;
					if ( IntPtr.Zero == result )
					{
						return CONNECT_E_NOCONNECTION;
					}
					++References;
					return 0;
				} ) ) );
		}

		public void RaiseAction()
		{
			foreach ( __TodayScreen sink in Sinks.Values )
			{
				sink.Action();
			}
		}

		public void RaiseViewChange()
		{
			foreach ( __TodayScreen sink in Sinks.Values )
			{
				sink.ViewChange();
			}
		}

		/// <summary>
		/// Lays out one COM object whose vtable is QueryInterface, then the slots from AddRef on.
		/// </summary>
		static IntPtr Create( Guid own, params Delegate[] slots )
		{
			List<Delegate> vtable = new List<Delegate>( slots );
			vtable.Insert( 0, (QueryDelegate)( ( IntPtr self, ref Guid iid, out IntPtr result ) =>
			{
				result = own == iid || new Guid( "00000000-0000-0000-C000-000000000046" ) == iid ? self : IntPtr.Zero;
				if ( IntPtr.Zero == result )
				{
					return unchecked( (int)0x80004002 );
				}
				( (ReferenceDelegate)slots[0] )( self );
				return 0;
			} ) );
			s_Delegates.AddRange( vtable );
			IntPtr instance = Marshal.AllocHGlobal( IntPtr.Size );
			IntPtr table = Marshal.AllocHGlobal( vtable.Count * IntPtr.Size );
			Marshal.WriteIntPtr( instance, table );
			for ( int index = 0; index < vtable.Count; index++ )
			{
				Marshal.WriteIntPtr( table, index * IntPtr.Size,
					null == vtable[index] ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate( vtable[index] ) );
			}
			return instance;
		}
	}
}
