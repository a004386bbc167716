/*
 * Checks the event provider against a TodayScreen control by adding and removing handlers, raising
 * events, and reading the control's Sinks and References to see what was advised and released.
 * xUnit builds a new instance of the class for each test, so each test starts with its own control
 * and an empty call log from the field initializers.
 */
using Xunit;

namespace renviZa
{
	public class EventProviderTests
	{
		TodayScreen m_Control = new TodayScreen();
		string m_Calls = "";

		[Fact]
		public void EachEventReachesItsOwnHandlersOncePerAdd()
		{
			__TodayScreen_EventProvider provider = new __TodayScreen_EventProvider( m_Control.Object );
			__TodayScreen_ActionEventHandler action = () => m_Calls += "A";
			provider.add_Action( action );
			// Adding the same handler twice must give two deliveries per raise, so one Action
			// appends "AA".
			provider.add_Action( action );
			provider.add_ViewChange( () => m_Calls += "V" );
			m_Control.RaiseAction();
			Assert.Equal( "AA", m_Calls );
			m_Control.RaiseViewChange();
			Assert.Equal( "AAV", m_Calls );
			// One remove takes away one of the two copies, so the next Action appends a single A.
			provider.remove_Action( action );
			m_Control.RaiseAction();
			Assert.Equal( "AAVA", m_Calls );
		}

		[Fact]
		public void LastRemoveOfEitherEventReleasesTheConnectionPoint()
		{
			__TodayScreen_EventProvider provider = new __TodayScreen_EventProvider( m_Control.Object );
			__TodayScreen_ActionEventHandler action = () => m_Calls += "A";
			__TodayScreen_ViewChangeEventHandler viewChange = () => m_Calls += "V";
			// Removing before any add must not throw, because xUnit fails the test on an
			// exception.
			provider.remove_Action( action );
			provider.add_Action( action );
			provider.add_ViewChange( viewChange );
			// A separate lambda is a different delegate from viewChange and so matches nothing
			// here, which leaves the ViewChange sink advised; Assert.Single sees that sink.
			provider.remove_ViewChange( () => m_Calls += "V" );
			provider.remove_Action( action );
			Assert.Single( m_Control.Sinks );
			Assert.NotEqual( 0, m_Control.References );
			provider.remove_ViewChange( viewChange );
			Assert.Empty( m_Control.Sinks );
			Assert.Equal( 0, m_Control.References );
			// Adding after the full release must advise again; m_Calls is just "V" because action
			// was removed before any Action was raised.
			provider.add_ViewChange( viewChange );
			m_Control.RaiseViewChange();
			Assert.Equal( "V", m_Calls );
		}

		[Fact]
		public void DisposeUnadvisesEverySinkAndReleasesTheConnectionPoint()
		{
			__TodayScreen_EventProvider provider = new __TodayScreen_EventProvider( m_Control.Object );
			provider.add_Action( () => m_Calls += "A" );
			provider.add_ViewChange( () => m_Calls += "V" );
			provider.Dispose();
			Assert.Empty( m_Control.Sinks );
			Assert.Equal( 0, m_Control.References );
		}
	}
}
