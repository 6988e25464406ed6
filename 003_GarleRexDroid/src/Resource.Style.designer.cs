#pragma warning disable 1591

namespace GarleRex.Droid
{
	// Aapt auto-generated file. Please do not change, as it can result in application failure
	public partial class Resource
	{
		public partial class Style
		{
			
			static Style()
			{
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style()
			{
			}
		}
	}
}
#pragma warning restore 1591
