/*
 * Protobuf-net read and write routines for the tutorial prompt enum, the spin-wheel turn model and
 * the turn container, held in the Serializers type model. Enums travel as int32 varints through
 * explicit switch tables, so the wire numbers come from these tables alone and an unmapped number
 * goes to ThrowEnumException. The two message readers share one pattern: they loop over field
 * headers until zero, create the target lazily and register it with NoteObject, skip unknown
 * fields, and return a new instance for an empty message. Turn reads and writes each list element
 * through the TurnAction overloads, wrapped as a length-delimited sub-item.
 */
namespace MeldeVex.Client
{
	public sealed partial class Serializers : global::ProtoBuf.Meta.TypeModel
	{
		/// <summary>
		/// Reads one varint and maps it to a TutorialPrompt through a fixed table. Accepted numbers
		/// form two blocks, 0 through 74 and 1001 through 1018; anything in between or beyond, such
		/// as 75 or 1000, reaches the default branch. Stored or transmitted values are decoded
		/// purely by this table, so renumbering a case changes what existing data means.
		/// </summary>
		private static MeldeVex.Common.Models.Tutorial.TutorialPrompt Read(MeldeVex.Common.Models.Tutorial.TutorialPrompt value, global::ProtoBuf.ProtoReader source)
		{
			int readValue = source.ReadInt32();
			switch (readValue)
			{
				case 0: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.None;
				case 1: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.LandingTitle;
				case 2: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.SpinWheel;
				case 3: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.PlayTurn;
				case 4: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.StopHit;
				case 5: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.BuyVowel;
				case 6: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.SolvePuzzle;
				case 7: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.Buddies;
				case 8: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.BlurredPlayerHand;
				case 9: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.SpinWheelButton;
				case 10: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.BuyVowelButton;
				case 11: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.SolvePuzzleButton;
				case 12: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.GoogleButton;
				case 13: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.FacebookButton;
				case 14: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.InviteButton;
				case 15: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.ShopButton;
				case 16: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.GameButton;
				case 17: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.TopLogo;
				case 18: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.WheelTitle;
				case 19: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.Wheel;
				case 20: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.Puzzle;
				case 21: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.PlayerHands;
				case 22: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.HandArea;
				case 23: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.ResultsHeaderImage;
				case 24: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.WheelHeaderImage;
				case 25: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.PurchasePreGame;
				case 26: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.LoseRoundHeaderImage;
				case 27: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.BonusRoundIntroImage;
				case 28: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.PuzzleGridTile1;
				case 29: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.PuzzleGridTile2;
				case 30: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.WinGameHeaderImage;
				case 31: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.LoseGameHeaderImage;
				case 32: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.TieGameHeaderImage;
				case 33: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.PlayerXpLabel;
				case 34: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.Spin1;
				case 35: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.Spin2;
				case 36: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.Vowel1;
				case 37: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.Consonant1;
				case 38: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.TopPlayerXp;
				case 39: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.TopPlayerMoney;
				case 40: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.TopPlayerBonus;
				case 41: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.TopPlayerWinnings;
				case 42: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.TopPlayerVowel;
				case 43: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.BottomPlayerXp;
				case 44: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.BottomPlayerMoney;
				case 45: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.BottomPlayerBonus;
				case 46: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.BottomPlayerWinnings;
				case 47: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.BottomPlayerVowel;
				case 48: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.SpinWheelFreeze;
				case 49: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.TopPlayerSkins;
				case 50: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.BottomPlayerSkins;
				case 51: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.NumPeopleAvailable;
				case 52: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.NumPeopleOnline;
				case 53: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.TopMultiplier;
				case 54: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.BottomMultiplier;
				case 55: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.TopXpMeterImage;
				case 56: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.BottomXpMeterImage;
				case 57: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.TopXpTotal;
				case 58: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.BottomXpTotal;
				case 59: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.TopMultiplierImage;
				case 60: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.BottomMultiplierImage;
				case 61: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.WinGameXpMeter;
				case 62: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.WinGameCoinz;
				case 63: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.LoseGameCoinz;
				case 64: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.TieGameCoinz;
				case 65: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.LoseGameXpMeter;
				case 66: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.TieGameXpMeter;
				case 67: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.TopPlayerCoins;
				case 68: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.TopPlayerMultiplier;
				case 69: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.TopPlayerXpMeter;
				case 70: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.BottomPlayerCoins;
				case 71: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.BottomPlayerMultiplier;
				case 72: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.BottomPlayerXpMeter;
				case 73: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.TopPlayerWinningsLabel;
				case 74: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.BottomPlayerWinningsLabel;
				case 1001: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.UpgradesHeaderImage;
				case 1002: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.ChoosersHeaderImage;
				case 1003: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.InviteHeaderImage;
				case 1004: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.WalkthroughPreGameScreen;
				case 1005: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.WalkthroughPreGameSolvePuzzle;
				case 1006: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.WalkthroughPreGameBuddies;
				case 1007: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.WalkthroughPreGameShop;
				case 1008: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.WalkthroughPreGameGame;
				case 1009: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.WalkthroughPreGameLogo;
				case 1010: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.WalkthroughPreGameWheelTitle;
				case 1011: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.WalkthroughPreGamePlayerHands;
				case 1012: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.WalkthroughPreGameHandArea;
				case 1013: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.WalkthroughPreGamePurchase;
				case 1014: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.WalkthroughPreGameSpinWheel;
				case 1015: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.WalkthroughPreGameBuyVowel;
				case 1016: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.WalkthroughPreGameFreezeWheel;
				case 1017: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.WalkthroughPreGameUpgradeHeader;
				case 1018: return MeldeVex.Common.Models.Tutorial.TutorialPrompt.WalkthroughPreGameWinningsHeader;
				// ThrowEnumException reports the enum type and the offending number; the return
				// that follows only gives the compiler a value on this path.
				default: source.ThrowEnumException(typeof(MeldeVex.Common.Models.Tutorial.TutorialPrompt), readValue);
					return default(MeldeVex.Common.Models.Tutorial.TutorialPrompt);
			}
		}

		/// <summary>
		/// Writes a SpinWheel as two varint fields: field 1 for the slice type and field 2 for the
		/// amount. The exact-type check means a subclass instance is rejected rather than written
		/// as a plain SpinWheel.
		/// </summary>
		private static void Write(MeldeVex.Common.Models.Turn.SpinWheel value, global::ProtoBuf.ProtoWriter dest)
		{
			if (value.GetType() != typeof(global::MeldeVex.Common.Models.Turn.SpinWheel))
				global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::MeldeVex.Common.Models.Turn.SpinWheel), value.GetType());
			MeldeVex.Common.Models.Game.SliceType writeValue = value.SliceType;
			// The field header is emitted before the value is known to be mappable, so an unmapped
			// SliceType throws after the header is already in the output.
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
			switch (writeValue)
			{
				// Wire numbers match the reader's table: 0, 1, then 3 through 7, then 1000 through
				// 1016, with no slice on 2. For example Bankrupt produces the key byte 0x08 (field
				// 1, varint) followed by the byte 0x06.
				case MeldeVex.Common.Models.Game.SliceType.Zero: global::ProtoBuf.ProtoWriter.WriteInt32(0, dest); break;
				case MeldeVex.Common.Models.Game.SliceType.Freeze: global::ProtoBuf.ProtoWriter.WriteInt32(1, dest); break;
				case MeldeVex.Common.Models.Game.SliceType.Bonus: global::ProtoBuf.ProtoWriter.WriteInt32(3, dest); break;
				case MeldeVex.Common.Models.Game.SliceType.ExtraSpin: global::ProtoBuf.ProtoWriter.WriteInt32(4, dest); break;
				case MeldeVex.Common.Models.Game.SliceType.Lose: global::ProtoBuf.ProtoWriter.WriteInt32(5, dest); break;
				case MeldeVex.Common.Models.Game.SliceType.Bankrupt: global::ProtoBuf.ProtoWriter.WriteInt32(6, dest); break;
				case MeldeVex.Common.Models.Game.SliceType.Numeric: global::ProtoBuf.ProtoWriter.WriteInt32(7, dest); break;
				case MeldeVex.Common.Models.Game.SliceType.Car: global::ProtoBuf.ProtoWriter.WriteInt32(1000, dest); break;
				case MeldeVex.Common.Models.Game.SliceType.Plane: global::ProtoBuf.ProtoWriter.WriteInt32(1001, dest); break;
				case MeldeVex.Common.Models.Game.SliceType.Boat: global::ProtoBuf.ProtoWriter.WriteInt32(1002, dest); break;
				case MeldeVex.Common.Models.Game.SliceType.Watch: global::ProtoBuf.ProtoWriter.WriteInt32(1003, dest); break;
				case MeldeVex.Common.Models.Game.SliceType.OuterSpace: global::ProtoBuf.ProtoWriter.WriteInt32(1004, dest); break;
				case MeldeVex.Common.Models.Game.SliceType.Diamond: global::ProtoBuf.ProtoWriter.WriteInt32(1005, dest); break;
				case MeldeVex.Common.Models.Game.SliceType.MovieCamera: global::ProtoBuf.ProtoWriter.WriteInt32(1006, dest); break;
				case MeldeVex.Common.Models.Game.SliceType.PrizeBox: global::ProtoBuf.ProtoWriter.WriteInt32(1007, dest); break;
				case MeldeVex.Common.Models.Game.SliceType.Cube: global::ProtoBuf.ProtoWriter.WriteInt32(1008, dest); break;
				case MeldeVex.Common.Models.Game.SliceType.CubesProduct: global::ProtoBuf.ProtoWriter.WriteInt32(1009, dest); break;
				case MeldeVex.Common.Models.Game.SliceType.Tetrahedron: global::ProtoBuf.ProtoWriter.WriteInt32(1010, dest); break;
				case MeldeVex.Common.Models.Game.SliceType.Popcorn: global::ProtoBuf.ProtoWriter.WriteInt32(1011, dest); break;
				case MeldeVex.Common.Models.Game.SliceType.Clock: global::ProtoBuf.ProtoWriter.WriteInt32(1012, dest); break;
				case MeldeVex.Common.Models.Game.SliceType.Vintage: global::ProtoBuf.ProtoWriter.WriteInt32(1013, dest); break;
				case MeldeVex.Common.Models.Game.SliceType.Jukebox: global::ProtoBuf.ProtoWriter.WriteInt32(1014, dest); break;
				case MeldeVex.Common.Models.Game.SliceType.Cauldron: global::ProtoBuf.ProtoWriter.WriteInt32(1015, dest); break;
				case MeldeVex.Common.Models.Game.SliceType.WildMustache: global::ProtoBuf.ProtoWriter.WriteInt32(1016, dest); break;
				default: global::ProtoBuf.ProtoWriter.ThrowEnumException(dest, writeValue); break;
			}
			// Amount is always written, zero included, so field 2 is always present; a negative
			// amount takes ten bytes because int32 varints are sign-extended to 64 bits.
			int amount = value.Amount;
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, dest);
			global::ProtoBuf.ProtoWriter.WriteInt32(amount, dest);
		}

		/// <summary>
		/// Reads fields until ReadFieldHeader returns zero, which marks the end of the message or
		/// current sub-item. A non-null value argument is filled in place; when it is null, an
		/// instance is created on the first field of any kind.
		/// </summary>
		private static MeldeVex.Common.Models.Turn.SpinWheel Read(MeldeVex.Common.Models.Turn.SpinWheel value, global::ProtoBuf.ProtoReader source)
		{
			int tag;
			// Declared outside the loop so it survives between iterations; each field-1 occurrence
			// overwrites it, so if the slice field repeats, the last one wins.
			MeldeVex.Common.Models.Game.SliceType sliceType = default(MeldeVex.Common.Models.Game.SliceType);
			while ((tag = source.ReadFieldHeader()) > 0)
			{
				switch (tag)
				{
					case 1:
						// The instance is registered with the reader through NoteObject as soon as
						// it exists and before its members are filled; each branch below repeats
						// this step.
						if (value == null)
						{
							value = new global::MeldeVex.Common.Models.Turn.SpinWheel();
							global::ProtoBuf.ProtoReader.NoteObject(value, source);
						}
						// Example: a varint 1005 sets Diamond, while a varint 2 has no case and
						// reaches the default branch.
						int sliceValue = source.ReadInt32();
						switch (sliceValue)
						{
							case 0: sliceType = MeldeVex.Common.Models.Game.SliceType.Zero; break;
							case 1: sliceType = MeldeVex.Common.Models.Game.SliceType.Freeze; break;
							case 3: sliceType = MeldeVex.Common.Models.Game.SliceType.Bonus; break;
							case 4: sliceType = MeldeVex.Common.Models.Game.SliceType.ExtraSpin; break;
							case 5: sliceType = MeldeVex.Common.Models.Game.SliceType.Lose; break;
							case 6: sliceType = MeldeVex.Common.Models.Game.SliceType.Bankrupt; break;
							case 7: sliceType = MeldeVex.Common.Models.Game.SliceType.Numeric; break;
							case 1000: sliceType = MeldeVex.Common.Models.Game.SliceType.Car; break;
							case 1001: sliceType = MeldeVex.Common.Models.Game.SliceType.Plane; break;
							case 1002: sliceType = MeldeVex.Common.Models.Game.SliceType.Boat; break;
							case 1003: sliceType = MeldeVex.Common.Models.Game.SliceType.Watch; break;
							case 1004: sliceType = MeldeVex.Common.Models.Game.SliceType.OuterSpace; break;
							case 1005: sliceType = MeldeVex.Common.Models.Game.SliceType.Diamond; break;
							case 1006: sliceType = MeldeVex.Common.Models.Game.SliceType.MovieCamera; break;
							case 1007: sliceType = MeldeVex.Common.Models.Game.SliceType.PrizeBox; break;
							case 1008: sliceType = MeldeVex.Common.Models.Game.SliceType.Cube; break;
							case 1009: sliceType = MeldeVex.Common.Models.Game.SliceType.CubesProduct; break;
							case 1010: sliceType = MeldeVex.Common.Models.Game.SliceType.Tetrahedron; break;
							case 1011: sliceType = MeldeVex.Common.Models.Game.SliceType.Popcorn; break;
							case 1012: sliceType = MeldeVex.Common.Models.Game.SliceType.Clock; break;
							case 1013: sliceType = MeldeVex.Common.Models.Game.SliceType.Vintage; break;
							case 1014: sliceType = MeldeVex.Common.Models.Game.SliceType.Jukebox; break;
							case 1015: sliceType = MeldeVex.Common.Models.Game.SliceType.Cauldron; break;
							case 1016: sliceType = MeldeVex.Common.Models.Game.SliceType.WildMustache; break;
							default: source.ThrowEnumException(typeof(MeldeVex.Common.Models.Game.SliceType), sliceValue); break;
						}
						value.SliceType = sliceType;
						continue;
					// Amount is read as a plain int32 and stored directly with no range check, so
					// any int32 is accepted.
					case 2:
						if (value == null)
						{
							value = new global::MeldeVex.Common.Models.Turn.SpinWheel();
							global::ProtoBuf.ProtoReader.NoteObject(value, source);
						}
						int amount = source.ReadInt32();
						value.Amount = amount;
						continue;
				}
				// Unknown field numbers still force the instance to exist, then SkipField discards
				// the field according to its wire type, so messages carrying extra fields still
				// read.
				if (value == null)
				{
					value = new global::MeldeVex.Common.Models.Turn.SpinWheel();
					global::ProtoBuf.ProtoReader.NoteObject(value, source);
				}
				source.SkipField();
			}
			// An empty message with no fields still yields a new SpinWheel, so the caller never
			// receives null; its members keep what the parameterless constructor sets.
			if (value == null)
			{
				value = new global::MeldeVex.Common.Models.Turn.SpinWheel();
				global::ProtoBuf.ProtoReader.NoteObject(value, source);
			}
			return value;
		}

		/// <summary>
		/// Writes each TurnAction as one repeated, length-delimited field 1. A null list writes
		/// nothing, and so does an empty one, so the reader cannot tell the two apart.
		/// </summary>
		private static void Write(MeldeVex.Common.Models.Turn.Turn value, global::ProtoBuf.ProtoWriter dest)
		{
			if (value.GetType() != typeof(global::MeldeVex.Common.Models.Turn.Turn))
				global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::MeldeVex.Common.Models.Turn.Turn), value.GetType());
			global::System.Collections.Generic.List<MeldeVex.Common.Models.Turn.TurnAction> originalTurnActions = value.TurnActions;
			if (originalTurnActions != null)
			{
				global::System.Collections.Generic.List<MeldeVex.Common.Models.Turn.TurnAction>.Enumerator turnActionEnumerator = originalTurnActions.GetEnumerator();
				try
				{
					while (turnActionEnumerator.MoveNext())
					{
						MeldeVex.Common.Models.Turn.TurnAction item = turnActionEnumerator.Current;
						// StartSubItem and EndSubItem bracket the nested message so its byte
						// length can prefix it as WireType.String requires; the TurnAction
						// overload of Write produces the body in between.
						global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
						global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoWriter.StartSubItem(item, dest);
						Write(item, dest);
						global::ProtoBuf.ProtoWriter.EndSubItem(token, dest);
					}
				}
				finally
				{
					// List enumerators are structs; disposing in finally matches what foreach does
					// and runs even if a nested write throws.
					turnActionEnumerator.Dispose();
				}
			}
		}

		/// <summary>
		/// Reads a Turn whose only recognised field is the repeated TurnAction list at field 1; as
		/// with SpinWheel, other fields are skipped and an empty message yields a new Turn.
		/// </summary>
		private static MeldeVex.Common.Models.Turn.Turn Read(MeldeVex.Common.Models.Turn.Turn value, global::ProtoBuf.ProtoReader source)
		{
			int tag;
			while ((tag = source.ReadFieldHeader()) > 0)
			{
				switch (tag)
				{
					case 1:
						if (value == null)
						{
							value = new global::MeldeVex.Common.Models.Turn.Turn();
							global::ProtoBuf.ProtoReader.NoteObject(value, source);
						}
						// An existing list is appended to, not replaced: reading three actions
						// into a Turn that already holds two leaves five in the same list object.
						global::System.Collections.Generic.List<MeldeVex.Common.Models.Turn.TurnAction> originalTurnActions = value.TurnActions;
						global::System.Collections.Generic.List<MeldeVex.Common.Models.Turn.TurnAction> assignedTurnActions = originalTurnActions;
						if (originalTurnActions == null)
						{
							originalTurnActions = new global::System.Collections.Generic.List<MeldeVex.Common.Models.Turn.TurnAction>();
						}
						// The do-while reads a run of consecutive field-1 entries in one pass;
						// TryReadFieldHeader consumes the next header only when it carries this
						// field number and otherwise leaves it for the outer loop. If field-1
						// entries are interleaved with other fields, the outer loop comes back
						// here and keeps appending to the list already assigned.
						int field = source.FieldNumber;
						do
						{
							global::System.Collections.Generic.List<MeldeVex.Common.Models.Turn.TurnAction> targetList = originalTurnActions;
							global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
							// Each element is read with a null target, so every item is a fresh
							// TurnAction built by its own Read overload inside its sub-item
							// boundary.
							MeldeVex.Common.Models.Turn.TurnAction item = Read(default(MeldeVex.Common.Models.Turn.TurnAction), source);
							global::ProtoBuf.ProtoReader.EndSubItem(token, source);
							targetList.Add(item);
						} while (source.TryReadFieldHeader(field));
						// When the list was reused, the reference comparison yields null and no
						// assignment happens; only a newly created list is stored. Example:
						// TurnActions starts null, two entries arrive, and a new list holding both
						// is assigned.
						assignedTurnActions = ((object)assignedTurnActions == (object)originalTurnActions ? null : originalTurnActions);
						if (assignedTurnActions != null)
						{
							value.TurnActions = assignedTurnActions;
						}
						continue;
				}
				if (value == null)
				{
					value = new global::MeldeVex.Common.Models.Turn.Turn();
					global::ProtoBuf.ProtoReader.NoteObject(value, source);
				}
				source.SkipField();
			}
			// Covers a stream that ends at once: the result is a new Turn whose TurnActions is
			// whatever its constructor leaves.
			if (value == null)
			{
				value = new global::MeldeVex.Common.Models.Turn.Turn();
				global::ProtoBuf.ProtoReader.NoteObject(value, source);
			}
			return value;
		}
	}
}
