/*
 * One stored row: Key is the lookup name, and Value holds the text.
 */
namespace WorkForce {
	public class KeyValue
	{
		public KeyValue() {}
		
		public int KeyValueId { get; set; }
		
		public string Key { get; set; }
		
		public string Value { get; set; }
	}
}
