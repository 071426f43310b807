/*
 * Converts the open response, the commodity manifest, their Response envelopes and the Platform
 * and PlatformStore enums to and from protobuf wire format, as private static Write and Read pairs
 * on the Serializers type model. Each object Write first requires the exact declared type, then
 * emits its present fields in ascending field-number order, wrapping nested objects in
 * length-prefixed sub-items and handing them to the matching overload. Each object Read loops over
 * field headers until the reader reports none left, merges values into the object it was given or
 * one it creates on demand, and skips fields it does not know. The overloads call each other by
 * parameter type, so envelope writers delegate their payload to the payload writers and the
 * manifest reader delegates each dictionary entry to a key/value pair reader.
 */
using System;
using System.Collections.Generic;
using ProtoBuf.Meta;

namespace MeldeVex.Client
{
	public sealed partial class Serializers : TypeModel
	{
		/// <summary>
		/// Emits up to four fields, numbered 1 to 4; each one is left out entirely when its
		/// property is null, so an all-null OpenResponse produces an empty message.
		/// </summary>
		private static void Write(global::TorneVik.Common.OpenResponse obj, global::ProtoBuf.ProtoWriter writer)
		{
			// The type check is an exact comparison, so an instance of a subclass is rejected
			// through ThrowUnexpectedSubtype instead of being written with only the base fields.
			if (((object)(obj)).GetType() != typeof(global::TorneVik.Common.OpenResponse)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::TorneVik.Common.OpenResponse), ((object)(obj)).GetType());
			global::TorneVik.Common.GeoLocation geoLocation = obj.GeoLocation;
			global::ProtoBuf.SubItemToken token;
			if (geoLocation != null)
			{
				// Nested messages use the String wire type because they are length-delimited.
				// StartSubItem opens the length-prefixed block and EndSubItem closes it, so the
				// token must be ended after the nested Write and before the next field header is
				// written.
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, writer);
				token = global::ProtoBuf.ProtoWriter.StartSubItem(geoLocation, writer);
				Write(geoLocation, writer); global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
			}
			// Field 2 follows the same sub-item pattern as field 1, with the nested content
			// written by the ClientUpdate overload.
			global::TorneVik.Common.ClientUpdate clientUpdate = obj.ClientUpdate;
			if (clientUpdate != null)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, writer);
				token = global::ProtoBuf.ProtoWriter.StartSubItem(clientUpdate, writer);
				Write(clientUpdate, writer); global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
			}
			// The PushNotificationIncentive property holds an InventoryAdjustmentDto and is sent
			// as field 3.
			global::TorneVik.Common.InventoryAdjustmentDto incentive = obj.PushNotificationIncentive;
			if (incentive != null)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.String, writer);
				token = global::ProtoBuf.ProtoWriter.StartSubItem(incentive, writer);
				Write(incentive, writer); global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
			}
			// A string is written directly after its header with no sub-item token; only a null
			// value causes the field to be skipped.
			string pusherKey = obj.PusherKey;
			if (pusherKey != null)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.String, writer);
				global::ProtoBuf.ProtoWriter.WriteString(pusherKey, writer);
			}
		}

		/// <summary>
		/// The obj argument may be null or an existing instance to merge into. The result is that
		/// instance, or a new one if obj was null; fields may arrive in any order and may repeat.
		/// </summary>
		private static global::TorneVik.Common.OpenResponse Read(global::TorneVik.Common.OpenResponse obj, global::ProtoBuf.ProtoReader reader)
		{
			int field;
			// ReadFieldHeader returns 0 at the end of the current message or sub-item, which ends
			// the loop. Any positive number is handled by the switch or skipped below.
			while ((field = reader.ReadFieldHeader()) > 0)
			{
				switch ((((int)(field))))
				{
					case 1:
						{
							// The instance is created only when the first field arrives.
							// NoteObject registers it with the reader before any nested content is
							// read.
							if ((obj == null)) global::ProtoBuf.ProtoReader.NoteObject(obj = new global::TorneVik.Common.OpenResponse(), reader);
							// The current GeoLocation is passed to the nested Read, so a second
							// field 1 in the same message is offered the value built by the first.
							global::TorneVik.Common.GeoLocation existing = obj.GeoLocation;
							global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
							global::TorneVik.Common.GeoLocation read = Read(existing, reader);
							global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
							// A null result from the nested Read leaves the property as it was,
							// instead of clearing it.
							if (read != null) obj.GeoLocation = read;
							continue;
						}
					case 2:
						{
							// Case 2 mirrors case 1 for ClientUpdate.
							if ((obj == null)) global::ProtoBuf.ProtoReader.NoteObject(obj = new global::TorneVik.Common.OpenResponse(), reader);
							global::TorneVik.Common.ClientUpdate existing = obj.ClientUpdate;
							global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
							global::TorneVik.Common.ClientUpdate read = Read(existing, reader);
							global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
							if (read != null) obj.ClientUpdate = read;
							continue;
						}
					case 3:
						{
							// Case 3 mirrors case 1 for the incentive, merging into any
							// InventoryAdjustmentDto already present.
							if ((obj == null)) global::ProtoBuf.ProtoReader.NoteObject(obj = new global::TorneVik.Common.OpenResponse(), reader);
							global::TorneVik.Common.InventoryAdjustmentDto existing = obj.PushNotificationIncentive;
							global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
							global::TorneVik.Common.InventoryAdjustmentDto read = Read(existing, reader);
							global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
							if (read != null) obj.PushNotificationIncentive = read;
							continue;
						}
					case 4:
						{
							if ((obj == null)) global::ProtoBuf.ProtoReader.NoteObject(obj = new global::TorneVik.Common.OpenResponse(), reader);
							// For a repeated field 4, each occurrence overwrites the previous one,
							// so the last value read wins.
							string pusherKey = reader.ReadString();
							if (pusherKey != null) obj.PusherKey = pusherKey;
							continue;
						}
				}
				// An unrecognised field number still forces the object to exist. SkipField then
				// consumes that field's payload according to its wire type, keeping the reader
				// aligned on the next header.
				if ((obj == null)) global::ProtoBuf.ProtoReader.NoteObject(obj = new global::TorneVik.Common.OpenResponse(), reader);
				reader.SkipField();
			}
			// A message with no fields at all still yields a new OpenResponse, so a null obj never
			// comes back as null.
			if ((obj == null)) global::ProtoBuf.ProtoReader.NoteObject(obj = new global::TorneVik.Common.OpenResponse(), reader);
			return obj;
		}

		/// <summary>
		/// Fields 1 to 3 belong to the non-generic Response base and are reached through a cast.
		/// The typed payload travels as field 101.
		/// </summary>
		private static void Write(global::TorneVik.Common.Response<global::TorneVik.Common.OpenResponse> obj, global::ProtoBuf.ProtoWriter writer)
		{
			if (((object)(obj)).GetType() != typeof(global::TorneVik.Common.Response<global::TorneVik.Common.OpenResponse>)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::TorneVik.Common.Response<global::TorneVik.Common.OpenResponse>), ((object)(obj)).GetType());
			// Error is optional and is written as a length-prefixed sub-item only when it is set.
			global::TorneVik.Common.Error error = ((global::TorneVik.Common.Response)(obj)).Error;
			global::ProtoBuf.SubItemToken token;
			if (error != null)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, writer);
				token = global::ProtoBuf.ProtoWriter.StartSubItem(error, writer);
				Write(error, writer); global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
			}
			// IsSuccess is written on every call, even when false, so a reader of this output
			// always receives field 2.
			bool isSuccess = ((global::TorneVik.Common.Response)(obj)).IsSuccess;
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteBoolean(isSuccess, writer);
			string trace = ((global::TorneVik.Common.Response)(obj)).Trace;
			if (trace != null)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.String, writer);
				global::ProtoBuf.ProtoWriter.WriteString(trace, writer);
			}
			// The payload is handed to the OpenResponse Write above, inside its own sub-item under
			// field 101.
			global::TorneVik.Common.OpenResponse data = obj.Data;
			if (data != null)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(101, global::ProtoBuf.WireType.String, writer);
				token = global::ProtoBuf.ProtoWriter.StartSubItem(data, writer);
				Write(data, writer); global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
			}
		}

		/// <summary>
		/// Rebuilds the envelope by merging base fields 1 to 3 and payload field 101 into obj, or
		/// into a new envelope, in whatever order they arrive.
		/// </summary>
		private static global::TorneVik.Common.Response<global::TorneVik.Common.OpenResponse> Read(global::TorneVik.Common.Response<global::TorneVik.Common.OpenResponse> obj, global::ProtoBuf.ProtoReader reader)
		{
			int field;
			while ((field = reader.ReadFieldHeader()) > 0)
			{
				switch ((((int)(field))))
				{
					case 1:
						{
							if ((obj == null)) global::ProtoBuf.ProtoReader.NoteObject(obj = new global::TorneVik.Common.Response<global::TorneVik.Common.OpenResponse>(), reader);
							// The existing Error is passed in so the nested Read can merge into
							// it. The property is replaced only with a non-null result.
							global::TorneVik.Common.Error existing = ((global::TorneVik.Common.Response)(obj)).Error;
							global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
							global::TorneVik.Common.Error read = Read(existing, reader);
							global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
							if (read != null) ((global::TorneVik.Common.Response)(obj)).Error = read;
							continue;
						}
					case 2:
						{
							if ((obj == null)) global::ProtoBuf.ProtoReader.NoteObject(obj = new global::TorneVik.Common.Response<global::TorneVik.Common.OpenResponse>(), reader);
							// A bool has no null state, so every occurrence of field 2 assigns
							// directly and the last one wins.
							bool isSuccess = reader.ReadBoolean();
							((global::TorneVik.Common.Response)(obj)).IsSuccess = isSuccess;
							continue;
						}
					case 3:
						{
							if ((obj == null)) global::ProtoBuf.ProtoReader.NoteObject(obj = new global::TorneVik.Common.Response<global::TorneVik.Common.OpenResponse>(), reader);
							string trace = reader.ReadString();
							if (trace != null) ((global::TorneVik.Common.Response)(obj)).Trace = trace;
							continue;
						}
					case 101:
						{
							if ((obj == null)) global::ProtoBuf.ProtoReader.NoteObject(obj = new global::TorneVik.Common.Response<global::TorneVik.Common.OpenResponse>(), reader);
							// The payload is read by the OpenResponse Read above, merging into any
							// Data already on the envelope.
							global::TorneVik.Common.OpenResponse existing = obj.Data;
							global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
							global::TorneVik.Common.OpenResponse read = Read(existing, reader);
							global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
							if (read != null) obj.Data = read;
							continue;
						}
				}
				// Unknown fields in the envelope are skipped after the instance has been ensured,
				// as in the other readers.
				if ((obj == null)) global::ProtoBuf.ProtoReader.NoteObject(obj = new global::TorneVik.Common.Response<global::TorneVik.Common.OpenResponse>(), reader);
				reader.SkipField();
			}
			if ((obj == null)) global::ProtoBuf.ProtoReader.NoteObject(obj = new global::TorneVik.Common.Response<global::TorneVik.Common.OpenResponse>(), reader);
			return obj;
		}

		/// <summary>
		/// Writes its own field header 1 with the Variant wire type, then the enum's integer value.
		/// </summary>
		private static void Write(global::TorneVik.Common.Platform value, global::ProtoBuf.ProtoWriter writer)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer);
			// Each named member maps to its own integer. An integer cast to Platform that matches
			// no case reaches default and is rejected through ThrowEnumException, so an unlisted
			// value is never written.
			switch ((value))
			{
				case global::TorneVik.Common.Platform.None: global::ProtoBuf.ProtoWriter.WriteInt32((int)global::TorneVik.Common.Platform.None, writer); break;
				case global::TorneVik.Common.Platform.iOS: global::ProtoBuf.ProtoWriter.WriteInt32((int)global::TorneVik.Common.Platform.iOS, writer); break;
				case global::TorneVik.Common.Platform.Android: global::ProtoBuf.ProtoWriter.WriteInt32((int)global::TorneVik.Common.Platform.Android, writer); break;
				case global::TorneVik.Common.Platform.WindowsPhone: global::ProtoBuf.ProtoWriter.WriteInt32((int)global::TorneVik.Common.Platform.WindowsPhone, writer); break;
				case global::TorneVik.Common.Platform.BlackberryQNX: global::ProtoBuf.ProtoWriter.WriteInt32((int)global::TorneVik.Common.Platform.BlackberryQNX, writer); break;
				case global::TorneVik.Common.Platform.AmazonFire: global::ProtoBuf.ProtoWriter.WriteInt32((int)global::TorneVik.Common.Platform.AmazonFire, writer); break;
				case global::TorneVik.Common.Platform.FacebookWeb: global::ProtoBuf.ProtoWriter.WriteInt32((int)global::TorneVik.Common.Platform.FacebookWeb, writer); break;
				case global::TorneVik.Common.Platform.BackOfficeWeb: global::ProtoBuf.ProtoWriter.WriteInt32((int)global::TorneVik.Common.Platform.BackOfficeWeb, writer); break;
				case global::TorneVik.Common.Platform.MultiPlayerWeb: global::ProtoBuf.ProtoWriter.WriteInt32((int)global::TorneVik.Common.Platform.MultiPlayerWeb, writer); break;
				case global::TorneVik.Common.Platform.ReduxWeb: global::ProtoBuf.ProtoWriter.WriteInt32((int)global::TorneVik.Common.Platform.ReduxWeb, writer); break;
				case global::TorneVik.Common.Platform.AndroidDevice: global::ProtoBuf.ProtoWriter.WriteInt32((int)global::TorneVik.Common.Platform.AndroidDevice, writer); break;
				case global::TorneVik.Common.Platform.MessagingService: global::ProtoBuf.ProtoWriter.WriteInt32((int)global::TorneVik.Common.Platform.MessagingService, writer); break;
				case global::TorneVik.Common.Platform.DefaultGameEventSource: global::ProtoBuf.ProtoWriter.WriteInt32((int)global::TorneVik.Common.Platform.DefaultGameEventSource, writer); break;
				case global::TorneVik.Common.Platform.iOSDevice: global::ProtoBuf.ProtoWriter.WriteInt32((int)global::TorneVik.Common.Platform.iOSDevice, writer); break;
				case global::TorneVik.Common.Platform.SlotsWeb: global::ProtoBuf.ProtoWriter.WriteInt32((int)global::TorneVik.Common.Platform.SlotsWeb, writer); break;
				case global::TorneVik.Common.Platform.OnlineSlots: global::ProtoBuf.ProtoWriter.WriteInt32((int)global::TorneVik.Common.Platform.OnlineSlots, writer); break;
				case global::TorneVik.Common.Platform.BramebexIOS: global::ProtoBuf.ProtoWriter.WriteInt32((int)global::TorneVik.Common.Platform.BramebexIOS, writer); break;
				case global::TorneVik.Common.Platform.Any: global::ProtoBuf.ProtoWriter.WriteInt32((int)global::TorneVik.Common.Platform.Any, writer); break;
				default: global::ProtoBuf.ProtoWriter.ThrowEnumException(writer, value); break;
			}
		}

		/// <summary>
		/// The value argument is not used. The varint is read as an int and matched against each
		/// member's number to pick the result.
		/// </summary>
		private static global::TorneVik.Common.Platform Read(global::TorneVik.Common.Platform value, global::ProtoBuf.ProtoReader reader)
		{
			int raw = reader.ReadInt32();
			switch ((((int)(raw))))
			{
				case (int)global::TorneVik.Common.Platform.None: return global::TorneVik.Common.Platform.None;
				case (int)global::TorneVik.Common.Platform.iOS: return global::TorneVik.Common.Platform.iOS;
				case (int)global::TorneVik.Common.Platform.Android: return global::TorneVik.Common.Platform.Android;
				case (int)global::TorneVik.Common.Platform.WindowsPhone: return global::TorneVik.Common.Platform.WindowsPhone;
				case (int)global::TorneVik.Common.Platform.BlackberryQNX: return global::TorneVik.Common.Platform.BlackberryQNX;
				case (int)global::TorneVik.Common.Platform.AmazonFire: return global::TorneVik.Common.Platform.AmazonFire;
				case (int)global::TorneVik.Common.Platform.FacebookWeb: return global::TorneVik.Common.Platform.FacebookWeb;
				case (int)global::TorneVik.Common.Platform.BackOfficeWeb: return global::TorneVik.Common.Platform.BackOfficeWeb;
				case (int)global::TorneVik.Common.Platform.MultiPlayerWeb: return global::TorneVik.Common.Platform.MultiPlayerWeb;
				case (int)global::TorneVik.Common.Platform.ReduxWeb: return global::TorneVik.Common.Platform.ReduxWeb;
				case (int)global::TorneVik.Common.Platform.AndroidDevice: return global::TorneVik.Common.Platform.AndroidDevice;
				case (int)global::TorneVik.Common.Platform.MessagingService: return global::TorneVik.Common.Platform.MessagingService;
				case (int)global::TorneVik.Common.Platform.DefaultGameEventSource: return global::TorneVik.Common.Platform.DefaultGameEventSource;
				case (int)global::TorneVik.Common.Platform.iOSDevice: return global::TorneVik.Common.Platform.iOSDevice;
				case (int)global::TorneVik.Common.Platform.SlotsWeb: return global::TorneVik.Common.Platform.SlotsWeb;
				case (int)global::TorneVik.Common.Platform.OnlineSlots: return global::TorneVik.Common.Platform.OnlineSlots;
				case (int)global::TorneVik.Common.Platform.BramebexIOS: return global::TorneVik.Common.Platform.BramebexIOS;
				case (int)global::TorneVik.Common.Platform.Any: return global::TorneVik.Common.Platform.Any;
			}
			// A number that matches no member is reported through ThrowEnumException. The default
			// return below is reached only if that call returns.
			reader.ThrowEnumException(typeof(global::TorneVik.Common.Platform), raw);
			return default(global::TorneVik.Common.Platform);
		}

		/// <summary>
		/// Handles PlatformStore the same way as Platform: header 1, Variant wire type, six
		/// accepted members, and anything else rejected.
		/// </summary>
		private static void Write(global::TorneVik.Common.PlatformStore value, global::ProtoBuf.ProtoWriter writer)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer);
			switch ((value))
			{
				case global::TorneVik.Common.PlatformStore.None: global::ProtoBuf.ProtoWriter.WriteInt32((int)global::TorneVik.Common.PlatformStore.None, writer); break;
				case global::TorneVik.Common.PlatformStore.GooglePlay: global::ProtoBuf.ProtoWriter.WriteInt32((int)global::TorneVik.Common.PlatformStore.GooglePlay, writer); break;
				case global::TorneVik.Common.PlatformStore.AppStore: global::ProtoBuf.ProtoWriter.WriteInt32((int)global::TorneVik.Common.PlatformStore.AppStore, writer); break;
				case global::TorneVik.Common.PlatformStore.Amazon: global::ProtoBuf.ProtoWriter.WriteInt32((int)global::TorneVik.Common.PlatformStore.Amazon, writer); break;
				case global::TorneVik.Common.PlatformStore.WindowsPhoneStore: global::ProtoBuf.ProtoWriter.WriteInt32((int)global::TorneVik.Common.PlatformStore.WindowsPhoneStore, writer); break;
				case global::TorneVik.Common.PlatformStore.PSN: global::ProtoBuf.ProtoWriter.WriteInt32((int)global::TorneVik.Common.PlatformStore.PSN, writer); break;
				default: global::ProtoBuf.ProtoWriter.ThrowEnumException(writer, value); break;
			}
		}

		private static global::TorneVik.Common.PlatformStore Read(global::TorneVik.Common.PlatformStore value, global::ProtoBuf.ProtoReader reader)
		{
			// Reads the raw varint and maps it back to one of the six PlatformStore members.
			// Unmatched numbers fall through to the exception below.
			int raw = reader.ReadInt32();
			switch ((((int)(raw))))
			{
				case (int)global::TorneVik.Common.PlatformStore.None: return global::TorneVik.Common.PlatformStore.None;
				case (int)global::TorneVik.Common.PlatformStore.GooglePlay: return global::TorneVik.Common.PlatformStore.GooglePlay;
				case (int)global::TorneVik.Common.PlatformStore.AppStore: return global::TorneVik.Common.PlatformStore.AppStore;
				case (int)global::TorneVik.Common.PlatformStore.Amazon: return global::TorneVik.Common.PlatformStore.Amazon;
				case (int)global::TorneVik.Common.PlatformStore.WindowsPhoneStore: return global::TorneVik.Common.PlatformStore.WindowsPhoneStore;
				case (int)global::TorneVik.Common.PlatformStore.PSN: return global::TorneVik.Common.PlatformStore.PSN;
			}
			reader.ThrowEnumException(typeof(global::TorneVik.Common.PlatformStore), raw);
			return default(global::TorneVik.Common.PlatformStore);
		}

		/// <summary>
		/// Writes eight fields. Strings and nullable values are written only when set, while
		/// IsExternal is always written.
		/// </summary>
		private static void Write(global::TorneVik.Common.CommodityDto obj, global::ProtoBuf.ProtoWriter writer)
		{
			if (((object)(obj)).GetType() != typeof(global::TorneVik.Common.CommodityDto)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::TorneVik.Common.CommodityDto), ((object)(obj)).GetType());
			string key = obj.Key;
			if (key != null)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, writer);
				global::ProtoBuf.ProtoWriter.WriteString(key, writer);
			}
			string categoryKey = obj.CategoryKey;
			if (categoryKey != null)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, writer);
				global::ProtoBuf.ProtoWriter.WriteString(categoryKey, writer);
			}
			string name = obj.Name;
			if (name != null)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.String, writer);
				global::ProtoBuf.ProtoWriter.WriteString(name, writer);
			}
			// A nullable int is written only when HasValue is true. For example, Cap = 50 with
			// RechargeAmount = null writes field 4 with 50 and no field 5 at all.
			int? cap = obj.Cap;
			if (cap.HasValue)
			{
				int capValue = ((int)(cap));
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Variant, writer);
				// WriteInt32 uses a plain varint, so a negative Cap is still accepted but takes
				// ten bytes on the wire.
				global::ProtoBuf.ProtoWriter.WriteInt32(capValue, writer);
			}
			int? rechargeAmount = obj.RechargeAmount;
			if (rechargeAmount.HasValue)
			{
				int rechargeAmountValue = ((int)(rechargeAmount));
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.Variant, writer);
				global::ProtoBuf.ProtoWriter.WriteInt32(rechargeAmountValue, writer);
			}
			global::System.TimeSpan? rechargeTime = obj.RechargeTime;
			if (rechargeTime.HasValue)
			{
				// BclHelpers writes the TimeSpan as a length-delimited nested value, which is why
				// the header uses the String wire type rather than Variant.
				global::System.TimeSpan rechargeTimeValue = ((global::System.TimeSpan)(rechargeTime));
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.String, writer);
				global::ProtoBuf.BclHelpers.WriteTimeSpan(rechargeTimeValue, writer);
			}
			string capIncreaseCommodityKey = obj.CapIncreaseCommodityKey;
			if (capIncreaseCommodityKey != null)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.String, writer);
				global::ProtoBuf.ProtoWriter.WriteString(capIncreaseCommodityKey, writer);
			}
			// IsExternal has no presence check, so a false value is still emitted as field 8.
			bool isExternal = obj.IsExternal;
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(8, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteBoolean(isExternal, writer);
		}

		/// <summary>
		/// Builds or merges a CommodityDto. Absent fields keep whatever value the target instance
		/// already held.
		/// </summary>
		private static global::TorneVik.Common.CommodityDto Read(global::TorneVik.Common.CommodityDto obj, global::ProtoBuf.ProtoReader reader)
		{
			int field;
			while ((field = reader.ReadFieldHeader()) > 0)
			{
				switch ((((int)(field))))
				{
					case 1:
						{
							if ((obj == null)) global::ProtoBuf.ProtoReader.NoteObject(obj = new global::TorneVik.Common.CommodityDto(), reader);
							string key = reader.ReadString();
							if (key != null) obj.Key = key;
							continue;
						}
					case 2:
						{
							if ((obj == null)) global::ProtoBuf.ProtoReader.NoteObject(obj = new global::TorneVik.Common.CommodityDto(), reader);
							string categoryKey = reader.ReadString();
							if (categoryKey != null) obj.CategoryKey = categoryKey;
							continue;
						}
					case 3:
						{
							if ((obj == null)) global::ProtoBuf.ProtoReader.NoteObject(obj = new global::TorneVik.Common.CommodityDto(), reader);
							string name = reader.ReadString();
							if (name != null) obj.Name = name;
							continue;
						}
					case 4:
						{
							if ((obj == null)) global::ProtoBuf.ProtoReader.NoteObject(obj = new global::TorneVik.Common.CommodityDto(), reader);
							// Whenever field 4 is present, Cap becomes a real value even if it is
							// 0. For example, field 4 holding 0 yields Cap = 0, not null; only an
							// absent field leaves Cap untouched.
							int? cap = new int?(reader.ReadInt32());
							obj.Cap = cap;
							continue;
						}
					case 5:
						{
							if ((obj == null)) global::ProtoBuf.ProtoReader.NoteObject(obj = new global::TorneVik.Common.CommodityDto(), reader);
							// Field 5 follows the same rule as Cap: its presence always produces a
							// value.
							int? rechargeAmount = new int?(reader.ReadInt32());
							obj.RechargeAmount = rechargeAmount;
							continue;
						}
					case 6:
						{
							if ((obj == null)) global::ProtoBuf.ProtoReader.NoteObject(obj = new global::TorneVik.Common.CommodityDto(), reader);
							// ReadTimeSpan is the counterpart of the BclHelpers writer used for
							// field 6, and its result is always wrapped as a non-null TimeSpan?.
							global::System.TimeSpan? rechargeTime = new global::System.TimeSpan?(global::ProtoBuf.BclHelpers.ReadTimeSpan(reader));
							obj.RechargeTime = rechargeTime;
							continue;
						}
					case 7:
						{
							if ((obj == null)) global::ProtoBuf.ProtoReader.NoteObject(obj = new global::TorneVik.Common.CommodityDto(), reader);
							string capIncreaseCommodityKey = reader.ReadString();
							if (capIncreaseCommodityKey != null) obj.CapIncreaseCommodityKey = capIncreaseCommodityKey;
							continue;
						}
					case 8:
						{
							if ((obj == null)) global::ProtoBuf.ProtoReader.NoteObject(obj = new global::TorneVik.Common.CommodityDto(), reader);
							// The last field 8 read sets IsExternal. If the field is absent, the
							// target's existing value is left unchanged.
							bool isExternal = reader.ReadBoolean();
							obj.IsExternal = isExternal;
							continue;
						}
				}
				if ((obj == null)) global::ProtoBuf.ProtoReader.NoteObject(obj = new global::TorneVik.Common.CommodityDto(), reader);
				reader.SkipField();
			}
			if ((obj == null)) global::ProtoBuf.ProtoReader.NoteObject(obj = new global::TorneVik.Common.CommodityDto(), reader);
			return obj;
		}

		/// <summary>
		/// Writes the commodity map as a repeated field 1, one sub-item per dictionary entry in
		/// enumeration order, followed by Version as field 2.
		/// </summary>
		private static void Write(global::TorneVik.Common.CommodityManifestResponse<global::TorneVik.Common.CommodityDto> obj, global::ProtoBuf.ProtoWriter writer)
		{
			if (((object)(obj)).GetType() != typeof(global::TorneVik.Common.CommodityManifestResponse<global::TorneVik.Common.CommodityDto>)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::TorneVik.Common.CommodityManifestResponse<global::TorneVik.Common.CommodityDto>), ((object)(obj)).GetType());
			global::System.Collections.Generic.Dictionary<string, global::TorneVik.Common.CommodityDto> commodities = obj.AllCommodities;
			// A null dictionary and an empty one both produce no field 1, so a reader cannot tell
			// them apart.
			if (commodities != null)
			{
				global::System.Collections.Generic.Dictionary<string, global::TorneVik.Common.CommodityDto>.Enumerator en = commodities.GetEnumerator();
				while ((en.MoveNext()))
				{
					global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, writer);
					// No object is passed to StartSubItem because the entry is a KeyValuePair
					// struct. Its content is written by the overload that takes the current pair.
					global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoWriter.StartSubItem(null, writer);
					Write(en.Current, writer);
					global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
				}
			}
			string version = obj.Version;
			if (version != null)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, writer);
				global::ProtoBuf.ProtoWriter.WriteString(version, writer);
			}
		}

		/// <summary>
		/// Reads field 1 entries into AllCommodities and field 2 into Version. A run of consecutive
		/// entries is handled inside a single pass through case 1.
		/// </summary>
		private static global::TorneVik.Common.CommodityManifestResponse<global::TorneVik.Common.CommodityDto> Read(global::TorneVik.Common.CommodityManifestResponse<global::TorneVik.Common.CommodityDto> obj, global::ProtoBuf.ProtoReader reader)
		{
			int field;
			while ((field = reader.ReadFieldHeader()) > 0)
			{
				switch ((((int)(field))))
				{
					case 1:
						{
							if ((obj == null)) global::ProtoBuf.ProtoReader.NoteObject(obj = new global::TorneVik.Common.CommodityManifestResponse<global::TorneVik.Common.CommodityDto>(), reader);
							// original keeps the dictionary the object already held, so the code
							// can tell afterwards whether a new one was created.
							global::System.Collections.Generic.Dictionary<string, global::TorneVik.Common.CommodityDto> commodities = obj.AllCommodities, original = commodities;
							// A new dictionary is created only when the property is null.
							// Otherwise entries go into the existing dictionary in place.
							if ((commodities == null)) commodities = new global::System.Collections.Generic.Dictionary<string, global::TorneVik.Common.CommodityDto>();
							// The current field number is remembered so that TryReadFieldHeader
							// consumes the next header only when it carries that same number,
							// letting consecutive entries be read without returning to the outer
							// loop.
							int fieldNumber = reader.FieldNumber;
							// The loop always runs once, because the first entry's header has
							// already been read. Each entry is added through ICollection.Add,
							// which throws on a duplicate key rather than overwriting.
							do
							{
								global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
								// Each entry is read by the pair overload starting from a default
								// pair, so it never merges with an earlier entry.
								global::System.Collections.Generic.KeyValuePair<string, global::TorneVik.Common.CommodityDto> entry = Read(default(global::System.Collections.Generic.KeyValuePair<string, global::TorneVik.Common.CommodityDto>), reader);
								global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
								((global::System.Collections.Generic.ICollection<global::System.Collections.Generic.KeyValuePair<string, global::TorneVik.Common.CommodityDto>>)(commodities)).Add(entry);
							} while ((reader.TryReadFieldHeader(fieldNumber)));
							global::System.Collections.Generic.Dictionary<string, global::TorneVik.Common.CommodityDto> replacement;
							// The property is assigned only when a new dictionary was created. For
							// example, entries A and B, then Version, then C: the first pass
							// creates {A, B} and assigns it; C later comes back into case 1, finds
							// that dictionary, and is added in place without reassignment.
							if ((replacement = (((object)(original) == (object)(commodities)) ? null : commodities)) != null) obj.AllCommodities = replacement;
							continue;
						}
					case 2:
						{
							if ((obj == null)) global::ProtoBuf.ProtoReader.NoteObject(obj = new global::TorneVik.Common.CommodityManifestResponse<global::TorneVik.Common.CommodityDto>(), reader);
							// Version is taken from the last field 2 seen. A null result leaves
							// the previous value in place.
							string version = reader.ReadString();
							if (version != null) obj.Version = version;
							continue;
						}
				}
				// Unknown field numbers in the manifest are skipped after the instance has been
				// ensured.
				if ((obj == null)) global::ProtoBuf.ProtoReader.NoteObject(obj = new global::TorneVik.Common.CommodityManifestResponse<global::TorneVik.Common.CommodityDto>(), reader);
				reader.SkipField();
			}
			// An empty manifest message yields a new instance with no commodities and no Version
			// set by this reader.
			if ((obj == null)) global::ProtoBuf.ProtoReader.NoteObject(obj = new global::TorneVik.Common.CommodityManifestResponse<global::TorneVik.Common.CommodityDto>(), reader);
			return obj;
		}

		/// <summary>
		/// Uses the same envelope layout as the OpenResponse envelope, but the field 101 payload is
		/// passed to the manifest Write.
		/// </summary>
		private static void Write(global::TorneVik.Common.Response<global::TorneVik.Common.CommodityManifestResponse<global::TorneVik.Common.CommodityDto>> obj, global::ProtoBuf.ProtoWriter writer)
		{
			if (((object)(obj)).GetType() != typeof(global::TorneVik.Common.Response<global::TorneVik.Common.CommodityManifestResponse<global::TorneVik.Common.CommodityDto>>)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::TorneVik.Common.Response<global::TorneVik.Common.CommodityManifestResponse<global::TorneVik.Common.CommodityDto>>), ((object)(obj)).GetType());
			global::TorneVik.Common.Error error = ((global::TorneVik.Common.Response)(obj)).Error;
			global::ProtoBuf.SubItemToken token;
			if (error != null)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, writer);
				token = global::ProtoBuf.ProtoWriter.StartSubItem(error, writer);
				Write(error, writer); global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
			}
			// As in the other envelope, IsSuccess is written on every call, so false is explicit
			// on the wire.
			bool isSuccess = ((global::TorneVik.Common.Response)(obj)).IsSuccess;
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteBoolean(isSuccess, writer);
			string trace = ((global::TorneVik.Common.Response)(obj)).Trace;
			if (trace != null)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.String, writer);
				global::ProtoBuf.ProtoWriter.WriteString(trace, writer);
			}
			// Inside the payload sub-item, the manifest Write emits each commodity entry as its
			// own nested sub-item under field 1.
			global::TorneVik.Common.CommodityManifestResponse<global::TorneVik.Common.CommodityDto> data = obj.Data;
			if (data != null)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(101, global::ProtoBuf.WireType.String, writer);
				token = global::ProtoBuf.ProtoWriter.StartSubItem(data, writer);
				Write(data, writer); global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
			}
		}
	}
}
