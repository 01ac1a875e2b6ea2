namespace VelriRia
{
	#region DataContext
	
	class DTDataContext
	{
		#region Constructor
		
		public DTDataContext()
		{			
		}
		
		#endregion
	}
	
	#endregion
}
