/*
 * Holds device identification strings keyed by byte object id in a sorted dictionary that is
 * locked on every access. Public setters and the indexer check the id and length, while
 * StoreObject, which the reply parser uses, stores whatever it is given. The constructor seeds ids
 * 0, 1 and 2 and nothing removes entries, so those ids are always present, and ObjectIds lists ids
 * in ascending order.
 */
using System;
using App.Text;

namespace Toolkit
{
	public sealed class DeviceInfo
	{
		public const byte VendorNameId = 0;

		public const byte ProductCodeId = 1;

		public const byte MajorMinorRevisionId = 2;

		public const byte VendorUrlId = 3;

		public const byte ProductNameId = 4;

		public const byte ModelNameId = 5;

		public const byte UserApplicationNameId = 6;

		public const int MaxObjectLength = 240;

		private readonly System.Collections.Generic.SortedDictionary<byte, string> objects = new System.Collections.Generic.SortedDictionary<byte, string>();

		public byte ConformityLevel { get; internal set; }

		public string VendorName
		{
			get
			{
				return GetObject(VendorNameId);
			}
			set
			{
				SetObject(VendorNameId, value);
			}
		}

		public string ProductCode
		{
			get
			{
				return GetObject(ProductCodeId);
			}
			set
			{
				SetObject(ProductCodeId, value);
			}
		}

		public string MajorMinorRevision
		{
			get
			{
				return GetObject(MajorMinorRevisionId);
			}
			set
			{
				SetObject(MajorMinorRevisionId, value);
			}
		}

		public string VendorUrl
		{
			get
			{
				return GetObject(VendorUrlId);
			}
			set
			{
				SetObject(VendorUrlId, value);
			}
		}

		public string ProductName
		{
			get
			{
				return GetObject(ProductNameId);
			}
			set
			{
				SetObject(ProductNameId, value);
			}
		}

		public string ModelName
		{
			get
			{
				return GetObject(ModelNameId);
			}
			set
			{
				SetObject(ModelNameId, value);
			}
		}

		public string UserApplicationName
		{
			get
			{
				return GetObject(UserApplicationNameId);
			}
			set
			{
				SetObject(UserApplicationNameId, value);
			}
		}

		public string this[byte objectId]
		{
			get
			{
				return GetObject(objectId);
			}
			set
			{
				SetObject(objectId, value);
			}
		}

		public DeviceInfo()
		{
			VendorName = StringTable.LookupString2();
			ProductCode = StringTable.LookupString2();
			MajorMinorRevision = StringTable.LookupString2();
		}

		public bool ContainsObject(byte objectId)
		{
			lock (objects)
			{
				return objects.ContainsKey(objectId);
			}
		}

		public byte[] ObjectIds
		{
			get
			{
				lock (objects)
				{
					byte[] ids = new byte[objects.Count];
					objects.Keys.CopyTo(ids, 0);
					return ids;
				}
			}
		}

		internal string GetObject(byte objectId)
		{
			lock (objects)
			{
				string value;
				// A missing id reads back as the same default string the constructor stores, not
				// null.
				return objects.TryGetValue(objectId, out value) ? value : StringTable.LookupString2();
			}
		}

		private void SetObject(byte objectId, string value)
		{
			// Ids 7 to 127 are refused; 0 to 6 and 128 to 255 are accepted.
			if (objectId >= 7 && objectId <= 127)
			{
				throw new ArgumentOutOfRangeException(StringTable.GetCachedString706(), StringTable.GetCachedString844() + objectId.ToString() + StringTable.GetCachedString845());
			}
			if (value == null)
			{
				value = StringTable.LookupString2();
			}
			// Length is measured in ASCII-encoded bytes, the same encoding the parser uses for
			// incoming objects.
			if (System.Text.Encoding.ASCII.GetByteCount(value) > 240)
			{
				throw new ArgumentException(StringTable.GetCachedString844() + objectId.ToString() + StringTable.GetCachedString846() + 240.ToString() + StringTable.GetString390());
			}
			lock (objects)
			{
				objects[objectId] = value;
			}
		}

		internal void StoreObject(byte objectId, string value)
		{
			lock (objects)
			{
				objects[objectId] = value;
			}
		}

		internal byte ComputeConformityLevel()
		{
			// The level is 1 by default, 2 once any id from 3 to 127 is present, and 3 if any id
			// is 128 or above; bit 0x80 is then set. With ids 0, 1, 2 and 5 the result is 0x82
			// (130).
			byte level = 1;
			foreach (byte objectId in ObjectIds)
			{
				if (objectId >= 128)
				{
					level = 3;
				}
				else if (objectId >= 3 && level < 2)
				{
					level = 2;
				}
			}
			return (byte)(128 | level);
		}
	}
}
