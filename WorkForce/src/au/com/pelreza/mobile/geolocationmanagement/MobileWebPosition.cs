using System;

/**This class is intended purely as a data transfer object.
* Is intended to be used as a DTO.
**/

namespace au.com.pelreza.mobile.geolocationmanagement
{
	/// <summary>
	/// Position record queued for upload and stored in the MobileWebPositions table. Coordinates,
	/// speed, accuracy and heading are kept as text produced by ToString.
	/// </summary>
	[Serializable]
	public class MobileWebPosition{

		private int positionId;
		private string Latitude;
		private string Longitude;
		private string Speed;
		private string Accuracy;
		private string Heading;
		private DateTime EventTime;

		public MobileWebPosition(){
		}
		
		public int MobileWebPositionId{
			get{ return positionId; }
			set{ positionId = value; }
		}

		public string latitude{
			get{ return this.Latitude; }
			set{ this.Latitude = value; }
		}

		public string longitude{
			get{ return this.Longitude; }
			set{ this.Longitude = value; }
		}

		public string speed{
			get{ return this.Speed; }
			set{ this.Speed = value; }
		}		

		public string accuracy{
			get{ return this.Accuracy; }
			set{ this.Accuracy = value; }
		}

		public string heading{
			get{ return this.Heading; }
			set{ this.Heading = value; }
		}

		public DateTime eventTime{
			get{ return this.EventTime; }
			set{ this.EventTime = value; }
		}
		//MivoZa returns this field as a string when calling the webservice, thus we need to map it as a string
		public string eventTimeStr{
			get{ return this.EventTime.ToString("s"); }
			set{ this.EventTime = DateTime.Parse(value); }
		}
	}
}
