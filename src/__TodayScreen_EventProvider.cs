/*
 * Lets managed handlers subscribe to a COM object's Action and ViewChange events through its
 * connection point. Each added handler gets its own sink helper, advised separately and kept with
 * its cookie in one shared list. The connection point is looked up lazily on the first add. It is
 * released, and the list dropped, when the last sink is removed or when Dispose runs. All access
 * is serialized by locking on the instance.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Collections;

namespace renviZa
{
	internal sealed class __TodayScreen_EventProvider : __TodayScreen_Event, IDisposable 
	{
		#region member variables
		/// <summary>
		/// Set once by the constructor; Init looks up the event connection point here.
		/// </summary>
		IConnectionPointContainer m_ConnectionPointContainer;
		/// <summary>
		/// Holds sinks for both events together; it is null until Init runs and again after
		/// release.
		/// </summary>
		ArrayList m_aEventSinkHelpers;
		IConnectionPoint m_ConnectionPoint; 
		#endregion //member variables		
				
		void Init() 
		{ 
			// The connection point is keyed by the GUID of the __TodayScreen interface.
			Guid eventInterface = typeof( __TodayScreen ).GUID; 
			m_ConnectionPointContainer.FindConnectionPoint( ref eventInterface, 
				out m_ConnectionPoint ); 
			m_aEventSinkHelpers = new ArrayList(); 
		}

		public void add_Action( __TodayScreen_ActionEventHandler handler ) 
		{ 
			__TodayScreen_SinkHelper helper; 
			int cookie; 
			// If the connection point is null, Init runs first, so the list exists before Add.
			lock( this ) 
			{ 
				if ( null == m_ConnectionPoint ) 
				{
					Init(); 
				}
				helper = new __TodayScreen_SinkHelper(); 
				// Each handler registers its own sink, so adding the same handler twice gives two
				// callbacks and two cookies.
				m_ConnectionPoint.Advise( helper, out cookie ); 
				helper.m_dwCookie = cookie; 
				helper.m_ActionDelegate = handler;
				m_aEventSinkHelpers.Add( helper ); 
			} 
		}

		public void remove_Action( __TodayScreen_ActionEventHandler handler )
		{ 
			int count; 
			int index;
			__TodayScreen_SinkHelper helper; 
			lock( this ) 
			{ 
				if ( null != m_aEventSinkHelpers ) 
				{ 
					// The count is read before RemoveAt, so a value of 1 means the list is now
					// empty.
					count = m_aEventSinkHelpers.Count; 
					for ( index = 0; index < count; index++ ) 
					{ 
						helper = (__TodayScreen_SinkHelper)m_aEventSinkHelpers[index]; 
						// Only the first matching sink is removed, so a handler added twice needs
						// two removals.
						if ( null != helper.m_ActionDelegate && helper.m_ActionDelegate.Equals( handler ) ) //Sink found ! 
						{ 
							m_aEventSinkHelpers.RemoveAt( index ); 
							m_ConnectionPoint.Unadvise( helper.m_dwCookie ); 

							// For example, with one Action sink and one ViewChange sink, removing
							// either leaves the other connected. The connection is released only
							// when the last sink of either kind goes, and the next add calls Init
							// again.
							if ( count <= 1 ) 
							{ 
								Marshal.ReleaseComObject( m_ConnectionPoint ); 
								m_ConnectionPoint = null; 
								m_aEventSinkHelpers = null; 
							}
							break; 
						} 
					} 
				} 
			} 
		} 
		public void add_ViewChange( __TodayScreen_ViewChangeEventHandler handler ) 
		{ 
			__TodayScreen_SinkHelper helper; 
			int cookie; 
			lock( this ) 
			{ 
				if ( null == m_ConnectionPoint ) 
				{
					Init(); 
				}
				helper = new __TodayScreen_SinkHelper(); 
				m_ConnectionPoint.Advise( helper, out cookie ); 
				helper.m_dwCookie = cookie; 
				helper.m_ViewChangeDelegate = handler;
				m_aEventSinkHelpers.Add( helper ); 
			} 
		}

		public void remove_ViewChange( __TodayScreen_ViewChangeEventHandler handler )
		{ 
			int count; 
			int index;
			__TodayScreen_SinkHelper helper; 
			lock( this ) 
			{ 
				if ( null != m_aEventSinkHelpers ) 
				{ 
					count = m_aEventSinkHelpers.Count; 
					for ( index = 0; index < count; index++ ) 
					{ 
						helper = (__TodayScreen_SinkHelper)m_aEventSinkHelpers[index]; 
						if ( null != helper.m_ViewChangeDelegate && helper.m_ViewChangeDelegate.Equals( handler ) ) //Sink found ! 
						{ 
							m_aEventSinkHelpers.RemoveAt( index ); 
							m_ConnectionPoint.Unadvise( helper.m_dwCookie ); 

							if ( count <= 1 ) 
							{ 
								Marshal.ReleaseComObject( m_ConnectionPoint ); 
								m_ConnectionPoint = null; 
								m_aEventSinkHelpers = null; 
							}
							break; 
						} 
					} 
				} 
			} 
		} 
		public __TodayScreen_EventProvider(object control) 
		{ 
			// The cast throws InvalidCastException if control does not implement
			// IConnectionPointContainer.
			m_ConnectionPointContainer = (IConnectionPointContainer)control; 
		} 

		void Finalize()
		{
			lock( this )
			{
				if ( null != m_ConnectionPoint )
				{
					// Every sink still in the list is unadvised by its cookie before the
					// connection point is released.
					foreach ( __TodayScreen_SinkHelper helper in m_aEventSinkHelpers )
					{
						m_ConnectionPoint.Unadvise( helper.m_dwCookie );
					}
					Marshal.ReleaseComObject( m_ConnectionPoint );
					m_ConnectionPoint = null;
					m_aEventSinkHelpers = null;
				}
			}
		}

		public void Dispose()
		{ 
			// The cleanup checks for a null connection point, so it does nothing if already
			// released.
			this.Finalize(); 
			GC.SuppressFinalize( this ); 
		} 
	}
}
