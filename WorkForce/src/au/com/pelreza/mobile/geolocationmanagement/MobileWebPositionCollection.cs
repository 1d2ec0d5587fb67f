using System;

/**This class is intended purely as a data transfer object.
* Is intended to be used as a DTO.
**/
namespace au.com.pelreza.mobile.geolocationmanagement
{
	/// <summary>
	/// Wraps an array of positions so they can be sent as one batch. The array is stored as given,
	/// not copied.
	/// </summary>
	[Serializable]
	public class MobileWebPositionCollection{

		private MobileWebPosition[] positions;
		
		public MobileWebPositionCollection(MobileWebPosition[] positions)
		{
			this.positions = positions;
		}
		
		public MobileWebPosition[] Positions
		{
			get{ return positions; }
			set{ positions = value; }
		}
	}
}
