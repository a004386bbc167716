namespace renviZa
{
	/// <summary>
	/// One advised sink. It holds the handler of one event and passes that event on to it; the
	/// other event does nothing here.
	/// </summary>
	internal sealed class __TodayScreen_SinkHelper : __TodayScreen
	{
		public int m_dwCookie;
		public __TodayScreen_ActionEventHandler m_ActionDelegate;
		public __TodayScreen_ViewChangeEventHandler m_ViewChangeDelegate;

		public void Action()
		{
			if ( null != m_ActionDelegate )
			{
				m_ActionDelegate();
			}
		}

		public void ViewChange()
		{
			if ( null != m_ViewChangeDelegate )
			{
				m_ViewChangeDelegate();
			}
		}
	}
}
