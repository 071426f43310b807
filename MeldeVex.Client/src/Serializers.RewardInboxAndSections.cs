/*
 * Hand-written protobuf-net serialization for reward inbox entries, their item-type enum, section
 * content, sections, and the writing side of a simple leaderboard request. Each Write emits a
 * message's fields in ascending field-number order. Nested messages are framed with
 * StartSubItem/EndSubItem and handed to the sibling Write or Read overload for their type. Each
 * Read loops over field headers and merges into the instance it is given, or creates one on the
 * first field and registers it with NoteObject; unknown fields are skipped. The enum is translated
 * member by member to the wire numbers 0 to 19 in both directions, and any other value is passed
 * to ThrowEnumException.
 */
using ProtoBuf;
using ProtoBuf.Meta;
using System;
using System.Collections.Generic;
using TorneVik.Common;
using s = MeldeVex.Client.Serializers;

namespace MeldeVex.Client
{
	public sealed partial class Serializers : TypeModel
	{
		/// <summary>
		/// Writes an entry as fields 1 to 6. The three strings are optional and the rewards list is
		/// repeated, while the item type and Created are written on every call. The matching Read
		/// overload below decodes the same numbering.
		/// </summary>
		private static void Write(RewardInboxEntryModel entry, ProtoWriter writer)
		{
			// Only the exact type is accepted; a derived instance is passed to
			// ThrowUnexpectedSubtype instead of being written in the base shape.
			if(((object)entry).GetType() != typeof(RewardInboxEntryModel))
			{
				ThrowUnexpectedSubtype(typeof(RewardInboxEntryModel), ((object)entry).GetType());
			}
			string rewardId = entry.RewardId;
			// A null string writes no field at all, so on reading the property keeps whatever
			// value the target already held.
			if(rewardId != null)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
				ProtoWriter.WriteString(rewardId, writer);
			}
			string title = entry.Title;
			if(title != null)
			{
				ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
				ProtoWriter.WriteString(title, writer);
			}
			string metadata = entry.Metadata;
			if(metadata != null)
			{
				ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
				ProtoWriter.WriteString(metadata, writer);
			}
			RewardInboxItemType itemType = entry.ItemType;
			// Field 4 is written even for Reward, whose wire value is 0. Wire numbers are spelled
			// out per member rather than taken from the enum's underlying values, so reordering
			// the enum leaves the encoding unchanged; for example, EventTokenBingo is always sent
			// as 19.
			ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer);
			RewardInboxItemType itemTypeValue = itemType;
			switch(itemTypeValue)
			{
				case RewardInboxItemType.Reward:
				{
					ProtoWriter.WriteInt32(0, writer);
					break;
				}
				case RewardInboxItemType.Xp:
				{
					ProtoWriter.WriteInt32(1, writer);
					break;
				}
				case RewardInboxItemType.Chips:
				{
					ProtoWriter.WriteInt32(2, writer);
					break;
				}
				case RewardInboxItemType.Relic:
				{
					ProtoWriter.WriteInt32(3, writer);
					break;
				}
				case RewardInboxItemType.SpinSpeed:
				{
					ProtoWriter.WriteInt32(4, writer);
					break;
				}
				case RewardInboxItemType.Fuse:
				{
					ProtoWriter.WriteInt32(5, writer);
					break;
				}
				case RewardInboxItemType.FuseItem:
				{
					ProtoWriter.WriteInt32(6, writer);
					break;
				}
				case RewardInboxItemType.Coin:
				{
					ProtoWriter.WriteInt32(7, writer);
					break;
				}
				case RewardInboxItemType.DailyBonus:
				{
					ProtoWriter.WriteInt32(8, writer);
					break;
				}
				case RewardInboxItemType.GiftWrap:
				{
					ProtoWriter.WriteInt32(9, writer);
					break;
				}
				case RewardInboxItemType.FuseKit:
				{
					ProtoWriter.WriteInt32(10, writer);
					break;
				}
				case RewardInboxItemType.LeagueBonus:
				{
					ProtoWriter.WriteInt32(11, writer);
					break;
				}
				case RewardInboxItemType.FreeSpinRobot:
				{
					ProtoWriter.WriteInt32(12, writer);
					break;
				}
				case RewardInboxItemType.AlchemyItem:
				{
					ProtoWriter.WriteInt32(13, writer);
					break;
				}
				case RewardInboxItemType.EventDailyBonus:
				{
					ProtoWriter.WriteInt32(14, writer);
					break;
				}
				case RewardInboxItemType.EventTokenTriPeg:
				{
					ProtoWriter.WriteInt32(15, writer);
					break;
				}
				case RewardInboxItemType.EventTokenClassicThreeByThree:
				{
					ProtoWriter.WriteInt32(16, writer);
					break;
				}
				case RewardInboxItemType.EventTokenBamboozle:
				{
					ProtoWriter.WriteInt32(17, writer);
					break;
				}
				case RewardInboxItemType.EventTokenPoker:
				{
					ProtoWriter.WriteInt32(18, writer);
					break;
				}
				case RewardInboxItemType.EventTokenBingo:
				{
					ProtoWriter.WriteInt32(19, writer);
					break;
				}
				// A value that matches none of the twenty named members, such as an integer cast
				// to the enum, reaches ThrowEnumException instead of being written.
				default:
				{
					ProtoWriter.ThrowEnumException(writer, itemTypeValue);
					break;
				}
			}
			// A null list and an empty list both produce no field-5 output, so a reader cannot
			// tell them apart.
			List<RewardModel> rewards = entry.Rewards;
			if(rewards != null)
			{
				List<RewardModel> rewardList;
				// The loop header only introduces a non-null alias; its body runs once and then
				// the alias is set to null.
				for(rewardList = rewards; null != rewardList; rewardList = null)
				{
					int index = 0;
					int count = rewardList.Count;
					while(index < count)
					{
						RewardModel reward = rewardList[index];
						// Each element gets its own field-5 header (the unpacked repeated form),
						// and the sub-item token writes the length prefix around the nested
						// RewardModel message.
						ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
						SubItemToken token = ProtoWriter.StartSubItem(reward, writer);
						Write(reward, writer);
						ProtoWriter.EndSubItem(token, writer);
						int step = 1;
						index += step;
					}
				}
			}
			DateTime created = entry.Created;
			// Created is written as field 6 using BclHelpers' DateTime encoding, even when it
			// holds the default value.
			ProtoWriter.WriteFieldHeader(6, WireType.String, writer);
			BclHelpers.WriteDateTime(created, writer);
		}

		/// <summary>
		/// Decodes fields into the given entry, or into a new one if null is passed. For a repeated
		/// scalar field the last occurrence wins, and rewards are appended to any list the entry
		/// already has. The loop ends when ReadFieldHeader returns 0 at the end of the message.
		/// </summary>
		private static RewardInboxEntryModel Read(RewardInboxEntryModel entry, ProtoReader reader)
		{
			RewardInboxItemType itemType = default(RewardInboxItemType);
			int fieldNumber;
			while((fieldNumber = reader.ReadFieldHeader()) > 0)
			{
				if(fieldNumber == 1)
				{
					// The object is created only when its first field arrives. NoteObject
					// registers it with the reader before any of its fields are filled in.
					if(null == entry)
					{
						RewardInboxEntryModel created = new RewardInboxEntryModel();
						ProtoReader.NoteObject(created, reader);
						entry = created;
					}
					string rewardId = reader.ReadString();
					// A null result from ReadString leaves the existing property value untouched.
					if(rewardId != null)
					{
						entry.RewardId = rewardId;
					}
				}
				else if(fieldNumber == 2)
				{
					if(null == entry)
					{
						RewardInboxEntryModel created = new RewardInboxEntryModel();
						ProtoReader.NoteObject(created, reader);
						entry = created;
					}
					string title = reader.ReadString();
					if(title != null)
					{
						entry.Title = title;
					}
				}
				else if(fieldNumber == 3)
				{
					if(null == entry)
					{
						RewardInboxEntryModel created = new RewardInboxEntryModel();
						ProtoReader.NoteObject(created, reader);
						entry = created;
					}
					string metadata = reader.ReadString();
					if(metadata != null)
					{
						entry.Metadata = metadata;
					}
				}
				else
				{
					int number;
					if(fieldNumber == 4)
					{
						if(null == entry)
						{
							RewardInboxEntryModel created = new RewardInboxEntryModel();
							ProtoReader.NoteObject(created, reader);
							entry = created;
						}
						// This decodes the same table Write uses, testing the numbers 0 to 19 in
						// turn; for example, 7 becomes Coin and 0 becomes Reward.
						number = reader.ReadInt32();
						if(0 != number)
						{
							if(1 != number)
							{
								if(2 != number)
								{
									if(3 != number)
									{
										if(4 != number)
										{
											if(5 != number)
											{
												if(6 != number)
												{
													if(7 != number)
													{
														if(8 != number)
														{
															if(9 != number)
															{
																if(10 != number)
																{
																	if(11 != number)
																	{
																		if(12 != number)
																		{
																			if(13 != number)
																			{
																				if(14 != number)
																				{
																					if(15 != number)
																					{
																						if(16 != number)
																						{
																							if(17 != number)
																							{
																								if(18 != number)
																								{
																									if(19 != number)
																									{
																										// Numbers outside 0 to 19 are passed to
																										// ThrowEnumException rather than being stored as an
																										// unnamed enum value.
																										reader.ThrowEnumException(typeof(RewardInboxItemType), number);
																									}
																									else
																									{
																										itemType = RewardInboxItemType.EventTokenBingo;
																									}
																								}
																								else
																								{
																									itemType = RewardInboxItemType.EventTokenPoker;
																								}
																							}
																							else
																							{
																								itemType = RewardInboxItemType.EventTokenBamboozle;
																							}
																						}
																						else
																						{
																							itemType = RewardInboxItemType.EventTokenClassicThreeByThree;
																						}
																					}
																					else
																					{
																						itemType = RewardInboxItemType.EventTokenTriPeg;
																					}
																				}
																				else
																				{
																					itemType = RewardInboxItemType.EventDailyBonus;
																				}
																			}
																			else
																			{
																				itemType = RewardInboxItemType.AlchemyItem;
																			}
																		}
																		else
																		{
																			itemType = RewardInboxItemType.FreeSpinRobot;
																		}
																	}
																	else
																	{
																		itemType = RewardInboxItemType.LeagueBonus;
																	}
																}
																else
																{
																	itemType = RewardInboxItemType.FuseKit;
																}
															}
															else
															{
																itemType = RewardInboxItemType.GiftWrap;
															}
														}
														else
														{
															itemType = RewardInboxItemType.DailyBonus;
														}
													}
													else
													{
														itemType = RewardInboxItemType.Coin;
													}
												}
												else
												{
													itemType = RewardInboxItemType.FuseItem;
												}
											}
											else
											{
												itemType = RewardInboxItemType.Fuse;
											}
										}
										else
										{
											itemType = RewardInboxItemType.SpinSpeed;
										}
									}
									else
									{
										itemType = RewardInboxItemType.Relic;
									}
								}
								else
								{
									itemType = RewardInboxItemType.Chips;
								}
							}
							else
							{
								itemType = RewardInboxItemType.Xp;
							}
						}
						else
						{
							itemType = RewardInboxItemType.Reward;
						}
						RewardInboxItemType itemTypeValue = itemType;
						entry.ItemType = itemTypeValue;
					}
					else if(fieldNumber == 5)
					{
						if(null == entry)
						{
							RewardInboxEntryModel created = new RewardInboxEntryModel();
							ProtoReader.NoteObject(created, reader);
							entry = created;
						}
						// An existing list is reused and appended to. If the entry already holds 2
						// rewards and the stream carries 3, it ends up with 5. A new list is
						// assigned back only when one had to be created.
						List<RewardModel> rewards = entry.Rewards;
						List<RewardModel> originalRewards = rewards;
						if(null == rewards)
						{
							rewards = new List<RewardModel>();
						}
						// The current field number is saved so that TryReadFieldHeader can consume
						// a run of consecutive field-5 headers in one pass. A field 5 that appears
						// after some other field re-enters this branch and appends to the same
						// list.
						number = reader.FieldNumber;
						do
						{
							List<RewardModel> target = rewards;
							SubItemToken token = ProtoReader.StartSubItem(reader);
							// Each reward is read into a fresh object inside its own
							// length-delimited sub-item.
							RewardModel reward = Read((RewardModel)null, reader);
							ProtoReader.EndSubItem(token, reader);
							target.Add(reward);
						}
						while(reader.TryReadFieldHeader(number));
						if(originalRewards != rewards)
						{
							entry.Rewards = rewards;
						}
					}
					else if(fieldNumber == 6)
					{
						if(null == entry)
						{
							RewardInboxEntryModel created = new RewardInboxEntryModel();
							ProtoReader.NoteObject(created, reader);
							entry = created;
						}
						// Created is decoded with BclHelpers, the counterpart of the writer's
						// WriteDateTime, and overwrites any earlier value.
						DateTime createdAt = BclHelpers.ReadDateTime(reader);
						entry.Created = createdAt;
					}
					else
					{
						// An unknown field still causes the object to be created before it is
						// skipped, so a message made only of unknown fields yields an empty entry
						// rather than null.
						if(null == entry)
						{
							RewardInboxEntryModel created = new RewardInboxEntryModel();
							ProtoReader.NoteObject(created, reader);
							entry = created;
						}
						reader.SkipField();
					}
				}
			}
			// An empty message with no fields still produces a new, registered instance, so this
			// method never returns null.
			if(null == entry)
			{
				RewardInboxEntryModel created = new RewardInboxEntryModel();
				ProtoReader.NoteObject(created, reader);
				entry = created;
			}
			return entry;
		}

		/// <summary>
		/// Writes a standalone item-type value as field 1 varint, using the same member-to-number
		/// table as field 4 of an entry.
		/// </summary>
		private static void Write(RewardInboxItemType value, ProtoWriter writer)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
			RewardInboxItemType itemTypeValue = value;
			switch(itemTypeValue)
			{
				case RewardInboxItemType.Reward:
				{
					ProtoWriter.WriteInt32(0, writer);
					break;
				}
				case RewardInboxItemType.Xp:
				{
					ProtoWriter.WriteInt32(1, writer);
					break;
				}
				case RewardInboxItemType.Chips:
				{
					ProtoWriter.WriteInt32(2, writer);
					break;
				}
				case RewardInboxItemType.Relic:
				{
					ProtoWriter.WriteInt32(3, writer);
					break;
				}
				case RewardInboxItemType.SpinSpeed:
				{
					ProtoWriter.WriteInt32(4, writer);
					break;
				}
				case RewardInboxItemType.Fuse:
				{
					ProtoWriter.WriteInt32(5, writer);
					break;
				}
				case RewardInboxItemType.FuseItem:
				{
					ProtoWriter.WriteInt32(6, writer);
					break;
				}
				case RewardInboxItemType.Coin:
				{
					ProtoWriter.WriteInt32(7, writer);
					break;
				}
				case RewardInboxItemType.DailyBonus:
				{
					ProtoWriter.WriteInt32(8, writer);
					break;
				}
				case RewardInboxItemType.GiftWrap:
				{
					ProtoWriter.WriteInt32(9, writer);
					break;
				}
				case RewardInboxItemType.FuseKit:
				{
					ProtoWriter.WriteInt32(10, writer);
					break;
				}
				case RewardInboxItemType.LeagueBonus:
				{
					ProtoWriter.WriteInt32(11, writer);
					break;
				}
				case RewardInboxItemType.FreeSpinRobot:
				{
					ProtoWriter.WriteInt32(12, writer);
					break;
				}
				case RewardInboxItemType.AlchemyItem:
				{
					ProtoWriter.WriteInt32(13, writer);
					break;
				}
				case RewardInboxItemType.EventDailyBonus:
				{
					ProtoWriter.WriteInt32(14, writer);
					break;
				}
				case RewardInboxItemType.EventTokenTriPeg:
				{
					ProtoWriter.WriteInt32(15, writer);
					break;
				}
				case RewardInboxItemType.EventTokenClassicThreeByThree:
				{
					ProtoWriter.WriteInt32(16, writer);
					break;
				}
				case RewardInboxItemType.EventTokenBamboozle:
				{
					ProtoWriter.WriteInt32(17, writer);
					break;
				}
				case RewardInboxItemType.EventTokenPoker:
				{
					ProtoWriter.WriteInt32(18, writer);
					break;
				}
				case RewardInboxItemType.EventTokenBingo:
				{
					ProtoWriter.WriteInt32(19, writer);
					break;
				}
				default:
				{
					ProtoWriter.ThrowEnumException(writer, itemTypeValue);
					break;
				}
			}
		}

		/// <summary>
		/// Reads one varint for a standalone item type; the field header has already been consumed
		/// by the caller, and the value parameter is not used. For example, 12 yields
		/// FreeSpinRobot, and numbers outside 0 to 19 go to ThrowEnumException.
		/// </summary>
		private static RewardInboxItemType Read(RewardInboxItemType value, ProtoReader reader)
		{
			RewardInboxItemType itemType = default(RewardInboxItemType);
			int number = reader.ReadInt32();
			if(0 != number)
			{
				if(1 != number)
				{
					if(2 != number)
					{
						if(3 != number)
						{
							if(4 != number)
							{
								if(5 != number)
								{
									if(6 != number)
									{
										if(7 != number)
										{
											if(8 != number)
											{
												if(9 != number)
												{
													if(10 != number)
													{
														if(11 != number)
														{
															if(12 != number)
															{
																if(13 != number)
																{
																	if(14 != number)
																	{
																		if(15 != number)
																		{
																			if(16 != number)
																			{
																				if(17 != number)
																				{
																					if(18 != number)
																					{
																						if(19 != number)
																						{
																							reader.ThrowEnumException(typeof(RewardInboxItemType), number);
																						}
																						else
																						{
																							itemType = RewardInboxItemType.EventTokenBingo;
																						}
																					}
																					else
																					{
																						itemType = RewardInboxItemType.EventTokenPoker;
																					}
																				}
																				else
																				{
																					itemType = RewardInboxItemType.EventTokenBamboozle;
																				}
																			}
																			else
																			{
																				itemType = RewardInboxItemType.EventTokenClassicThreeByThree;
																			}
																		}
																		else
																		{
																			itemType = RewardInboxItemType.EventTokenTriPeg;
																		}
																	}
																	else
																	{
																		itemType = RewardInboxItemType.EventDailyBonus;
																	}
																}
																else
																{
																	itemType = RewardInboxItemType.AlchemyItem;
																}
															}
															else
															{
																itemType = RewardInboxItemType.FreeSpinRobot;
															}
														}
														else
														{
															itemType = RewardInboxItemType.LeagueBonus;
														}
													}
													else
													{
														itemType = RewardInboxItemType.FuseKit;
													}
												}
												else
												{
													itemType = RewardInboxItemType.GiftWrap;
												}
											}
											else
											{
												itemType = RewardInboxItemType.DailyBonus;
											}
										}
										else
										{
											itemType = RewardInboxItemType.Coin;
										}
									}
									else
									{
										itemType = RewardInboxItemType.FuseItem;
									}
								}
								else
								{
									itemType = RewardInboxItemType.Fuse;
								}
							}
							else
							{
								itemType = RewardInboxItemType.SpinSpeed;
							}
						}
						else
						{
							itemType = RewardInboxItemType.Relic;
						}
					}
					else
					{
						itemType = RewardInboxItemType.Chips;
					}
				}
				else
				{
					itemType = RewardInboxItemType.Xp;
				}
			}
			else
			{
				itemType = RewardInboxItemType.Reward;
			}
			return itemType;
		}

		/// <summary>
		/// Writes event ids as repeated field 1 and game elements as repeated field 2 sub-messages.
		/// Null or empty lists write nothing. The event ids are not packed: the list [4, 9]
		/// produces two separate field-1 headers, each followed by one varint.
		/// </summary>
		private static void Write(SectionContentModel content, ProtoWriter writer)
		{
			if(((object)content).GetType() != typeof(SectionContentModel))
			{
				ThrowUnexpectedSubtype(typeof(SectionContentModel), ((object)content).GetType());
			}
			List<int> eventIds = content.EventIds;
			if(eventIds != null)
			{
				List<int> eventIdList;
				for(eventIdList = eventIds; null != eventIdList; eventIdList = null)
				{
					int index = 0;
					int count = eventIdList.Count;
					while(index < count)
					{
						int eventId = eventIdList[index];
						// Every id carries its own header, which the reader's non-packed branch
						// consumes through TryReadFieldHeader.
						ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
						ProtoWriter.WriteInt32(eventId, writer);
						int step = 1;
						index += step;
					}
				}
			}
			List<GameElementModel> gameElements = content.GameElements;
			if(gameElements != null)
			{
				List<GameElementModel> gameElementList;
				for(gameElementList = gameElements; null != gameElementList; gameElementList = null)
				{
					int index = 0;
					int count = gameElementList.Count;
					while(index < count)
					{
						GameElementModel gameElement = gameElementList[index];
						// Each game element is framed as its own length-delimited field-2
						// sub-message and encoded by the GameElementModel overload.
						ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
						SubItemToken token = ProtoWriter.StartSubItem(gameElement, writer);
						Write(gameElement, writer);
						ProtoWriter.EndSubItem(token, writer);
						int step = 1;
						index += step;
					}
				}
			}
		}

		/// <summary>
		/// Merges event ids and game elements into the given content object, or into a new one,
		/// appending to any lists it already holds. Field 1 is accepted in both packed and unpacked
		/// form, even though this file's writer produces only the unpacked form.
		/// </summary>
		private static SectionContentModel Read(SectionContentModel content, ProtoReader reader)
		{
			int fieldNumber;
			while((fieldNumber = reader.ReadFieldHeader()) > 0)
			{
				if(fieldNumber == 1)
				{
					if(null == content)
					{
						SectionContentModel created = new SectionContentModel();
						ProtoReader.NoteObject(created, reader);
						content = created;
					}
					List<int> eventIds = content.EventIds;
					List<int> originalEventIds = eventIds;
					if(null == eventIds)
					{
						eventIds = new List<int>();
					}

					// A String wire type marks the packed form: one length-delimited block of
					// varints, read until the sub-item runs out. Any other wire type is the
					// unpacked form, where each varint has its own header and consecutive repeats
					// are consumed in a single pass.
					if(WireType.String != reader.WireType)
					{
						do
						{
							eventIds.Add(reader.ReadInt32());
						}
						while(reader.TryReadFieldHeader(fieldNumber));
					}
					else
					{
						SubItemToken token = ProtoReader.StartSubItem(reader);
						while(ProtoReader.HasSubValue(WireType.Variant, reader))
						{
							eventIds.Add(reader.ReadInt32());
						}
						ProtoReader.EndSubItem(token, reader);
					}
					// The list is assigned back only when a new one was created here; an existing
					// list was already filled in place.
					if(originalEventIds != eventIds)
					{
						content.EventIds = eventIds;
					}
				}
				else if(fieldNumber == 2)
				{
					if(null == content)
					{
						SectionContentModel created = new SectionContentModel();
						ProtoReader.NoteObject(created, reader);
						content = created;
					}
					List<GameElementModel> gameElements = content.GameElements;
					List<GameElementModel> originalGameElements = gameElements;
					if(null == gameElements)
					{
						gameElements = new List<GameElementModel>();
					}
					do
					{
						List<GameElementModel> target = gameElements;
						SubItemToken token = ProtoReader.StartSubItem(reader);
						// Each game element is decoded into a new object within its own sub-item
						// and then appended.
						GameElementModel gameElement = Read((GameElementModel)null, reader);
						ProtoReader.EndSubItem(token, reader);
						target.Add(gameElement);
					}
					while(reader.TryReadFieldHeader(fieldNumber));
					if(originalGameElements != gameElements)
					{
						content.GameElements = gameElements;
					}
				}
				else
				{
					if(null == content)
					{
						SectionContentModel created = new SectionContentModel();
						ProtoReader.NoteObject(created, reader);
						content = created;
					}
					// Unknown fields are skipped after the object exists, so their presence alone
					// still produces a non-null result.
					reader.SkipField();
				}
			}
			if(null == content)
			{
				SectionContentModel created = new SectionContentModel();
				ProtoReader.NoteObject(created, reader);
				content = created;
			}
			return content;
		}

		/// <summary>
		/// Writes a section as title (1), nested content (2), order (3) and metadata (4). Title,
		/// content and metadata are omitted when null, while Order is written on every call, even
		/// when it is 0.
		/// </summary>
		private static void Write(SectionModel section, ProtoWriter writer)
		{
			if(((object)section).GetType() != typeof(SectionModel))
			{
				ThrowUnexpectedSubtype(typeof(SectionModel), ((object)section).GetType());
			}
			string title = section.Title;
			if(title != null)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
				ProtoWriter.WriteString(title, writer);
			}
			SectionContentModel content = section.Content;
			if(content != null)
			{
				ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
				// The content object is written as a length-delimited sub-message whose body comes
				// from the SectionContentModel overload above.
				SubItemToken token = ProtoWriter.StartSubItem(content, writer);
				Write(content, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
			int order = section.Order;
			ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
			ProtoWriter.WriteInt32(order, writer);
			string metadata = section.Metadata;
			if(metadata != null)
			{
				ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
				ProtoWriter.WriteString(metadata, writer);
			}
		}

		/// <summary>
		/// Merges fields into the given section, or into one created on the first field. Unknown
		/// fields are skipped, and an empty message still returns a new instance.
		/// </summary>
		private static SectionModel Read(SectionModel section, ProtoReader reader)
		{
			int fieldNumber;
			while((fieldNumber = reader.ReadFieldHeader()) > 0)
			{
				if(fieldNumber == 1)
				{
					if(null == section)
					{
						SectionModel created = new SectionModel();
						ProtoReader.NoteObject(created, reader);
						section = created;
					}
					string title = reader.ReadString();
					if(title != null)
					{
						section.Title = title;
					}
				}
				else if(fieldNumber == 2)
				{
					if(null == section)
					{
						SectionModel created = new SectionModel();
						ProtoReader.NoteObject(created, reader);
						section = created;
					}
					// The section's current content is passed into the nested Read, so a repeated
					// field 2 merges into the same object instead of replacing it. Two field-2
					// blocks that each carry one event id leave one content object holding both
					// ids.
					SectionContentModel existingContent = section.Content;
					SubItemToken token = ProtoReader.StartSubItem(reader);
					SectionContentModel readContent = Read(existingContent, reader);
					ProtoReader.EndSubItem(token, reader);
					SectionContentModel content = readContent;
					// The content Read creates an instance whenever it is given null, so this
					// check never fails for a result coming from that overload.
					if(null != content)
					{
						section.Content = content;
					}
				}
				else if(fieldNumber == 3)
				{
					if(null == section)
					{
						SectionModel created = new SectionModel();
						ProtoReader.NoteObject(created, reader);
						section = created;
					}
					// Order is overwritten on every occurrence, so the last field 3 in the stream
					// wins.
					int order = reader.ReadInt32();
					section.Order = order;
				}
				else if(fieldNumber == 4)
				{
					if(null == section)
					{
						SectionModel created = new SectionModel();
						ProtoReader.NoteObject(created, reader);
						section = created;
					}
					string metadata = reader.ReadString();
					if(metadata != null)
					{
						section.Metadata = metadata;
					}
				}
				else
				{
					if(null == section)
					{
						SectionModel created = new SectionModel();
						ProtoReader.NoteObject(created, reader);
						section = created;
					}
					reader.SkipField();
				}
			}
			if(null == section)
			{
				SectionModel created = new SectionModel();
				ProtoReader.NoteObject(created, reader);
				section = created;
			}
			return section;
		}

		/// <summary>
		/// Writes only the optional values that are set: AroundUser (1), Start (2, written as
		/// int64) and PageSize (3). IncludePlayers (4) is written on every call, with false sent as
		/// varint 0. For example, AroundUser null, Start 100 and PageSize 20 produce fields 2, 3
		/// and 4.
		/// </summary>
		private static void Write(SimpleLeaderboardRequest request, ProtoWriter writer)
		{
			if(((object)request).GetType() != typeof(SimpleLeaderboardRequest))
			{
				ThrowUnexpectedSubtype(typeof(SimpleLeaderboardRequest), ((object)request).GetType());
			}
			int? intValue = request.AroundUser;
			if(intValue.HasValue)
			{
				int aroundUser = intValue.GetValueOrDefault();
				ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
				ProtoWriter.WriteInt32(aroundUser, writer);
			}
			long? longValue = request.Start;
			if(longValue.HasValue)
			{
				long start = longValue.GetValueOrDefault();
				ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
				ProtoWriter.WriteInt64(start, writer);
			}
			// The same nullable int local is reused for PageSize after AroundUser has been
			// handled.
			intValue = request.PageSize;
			if(intValue.HasValue)
			{
				int pageSize = intValue.GetValueOrDefault();
				ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
				ProtoWriter.WriteInt32(pageSize, writer);
			}
			bool includePlayers = request.IncludePlayers;
			ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer);
			ProtoWriter.WriteBoolean(includePlayers, writer);
		}
	}
}
