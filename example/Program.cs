/*
 * Subscribes a handler to each of the control's two events through the event provider, raises both
 * events, removes the Action handler and raises Action again, all inside a using block that
 * disposes the provider.
 */
using System;

namespace renviZa
{
	static class Program
	{
		static void Main()
		{
			TodayScreen control = new TodayScreen();
			using ( __TodayScreen_EventProvider provider = new __TodayScreen_EventProvider( control.Object ) )
			{
				__TodayScreen_ActionEventHandler action = () => Console.WriteLine( "Action" );
				provider.add_Action( action );
				provider.add_ViewChange( () => Console.WriteLine( "ViewChange" ) );
				control.RaiseAction();
				control.RaiseViewChange();
				provider.remove_Action( action );
				control.RaiseAction();
			}
			// This line runs after the using block, so the counts show what the provider's Dispose
			// left advised on the control and still referenced.
			Console.WriteLine( "sinks: {0}, references: {1}", control.Sinks.Count, control.References );
		}
	}
}
