/*
 * Reads restore points from a raw dynamic result. Each restore_points element becomes a
 * RestorePointItem parented to the result, which copies its numbers and creation time from its
 * JSON object.
 */
using talnenia.SDK;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;

namespace talnenia.SDKModels
{
	public class SystemRestoreToolResult : ToolResultModelBase
	{
		public SystemRestoreToolResult(object RawResult) : base(RawResult) { }

		public override void DeserializeItems()
		{
			base.DeserializeItems();
			// Only a null or absent restore_points stops here; any other value is enumerated as it
			// is.
			if (RawData.restore_points == null)
				return;

			foreach (dynamic rawitem in RawData.restore_points)
			{
				Items.Add(new RestorePointItem(rawitem, this));
			}
		}
	}
	public class RestorePointItem : BaseProblemItem
	{
		public int? SequenceNumber { get; private set; }
		public int? EventType { get; private set; }
		public int? RestorePointType { get; private set; }
		/// <summary>
		/// Keeps DateTime's default value when the raw data is not a JSON object.
		/// </summary>
		public DateTime CreationTime { get; private set; }
		public RestorePointItem(object item, ToolResultModelBase parent) : base(item, parent) { }
		public override void Deserialize()
		{
			base.Deserialize();
			if (RawData is JObject)
			{
				// The numeric properties are nullable, so absent fields stay null.
				SequenceNumber = RawData.sequence_number;
				EventType = RawData.event_type;
				RestorePointType = RawData.restore_point_type;
				CreationTime = RawData.creation_time;
			}
		}
	}
}
