/*
 * Converts inventory, product, ledger-entry, rank-reward and reference types to and from the
 * protobuf-net wire format by hand, with Write and Read overloads picked by the type of their
 * first parameter. Each class Write emits members as numbered fields in ascending order and leaves
 * out null references and empty nullables. Each class Read loops over field headers until the
 * current message ends and maps each number back to its member. It creates the target lazily,
 * registers it with NoteObject, skips unknown numbers and merges into an instance passed in. Enum
 * overloads map each member to a fixed integer and throw for anything else, and lists go out as
 * repeated sub-items through the element's own overload.
 */
namespace MeldeVex.Client {
public sealed partial class Serializers : ProtoBuf.Meta.TypeModel {
 /// <summary>
 /// Writes an InventoryInfo in ascending field order. Members it gets from BasicCommodityInfo use
 /// fields 1 to 10 and its own members use 101 to 103, so the two ranges stay apart. The Read
 /// overload below must use the same numbers.
 /// </summary>
 private static void Write(TorneVik.Common.InventoryInfo a,ProtoBuf.ProtoWriter b) {
  // Only the exact runtime type is accepted. An instance of a class derived from InventoryInfo
  // makes ThrowUnexpectedSubtype throw before anything is written, since this method writes only
  // the members listed here.
  if ((object)a.GetType()!=typeof(TorneVik.Common.InventoryInfo)) ThrowUnexpectedSubtype(typeof(TorneVik.Common.InventoryInfo), a.GetType());
  {
   // CommodityId is a plain int and is written even when it is 0. The nullable and string members
   // below are written only when they hold a value, so a reader sees absence rather than a
   // default.
   int val=((TorneVik.Common.BasicCommodityInfo)a).CommodityId;
   ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, b);
   ProtoBuf.ProtoWriter.WriteInt32(val, b);
   string val0=((TorneVik.Common.BasicCommodityInfo)a).CommodityName;
   // A null string emits neither header nor payload. When reading, the member then keeps whatever
   // value the target already had.
   if (val0 != null) {
    ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, b);
    ProtoBuf.ProtoWriter.WriteString(val0,b);
   }
   string val2=((TorneVik.Common.BasicCommodityInfo)a).CommodityMappedType;
   if (val2!=null) {
    ProtoBuf.ProtoWriter.WriteFieldHeader(3,ProtoBuf.WireType.String,b);
    ProtoBuf.ProtoWriter.WriteString(val2,b);
   }
   int? val1=((TorneVik.Common.BasicCommodityInfo)a).CommodityMappedValue;
   if (val1!=null){
    // The null check above makes GetValueOrDefault return the stored value, so a
    // CommodityMappedValue of 7 becomes field 4 with varint 7.
    int val3 = val1.GetValueOrDefault();
    ProtoBuf.ProtoWriter.WriteFieldHeader(4,ProtoBuf.WireType.Variant,b);
    ProtoBuf.ProtoWriter.WriteInt32(val3,b);
   }
   string val4=((TorneVik.Common.BasicCommodityInfo)a).CommodityKey;
   if (val4!=null) {
    ProtoBuf.ProtoWriter.WriteFieldHeader(5,ProtoBuf.WireType.String,b);
    ProtoBuf.ProtoWriter.WriteString(val4,b);
   }
   string val5=((TorneVik.Common.BasicCommodityInfo)a).CategoryKey;
   if (val5!=null) {
    ProtoBuf.ProtoWriter.WriteFieldHeader(6,ProtoBuf.WireType.String,b);
    ProtoBuf.ProtoWriter.WriteString(val5,b);
   }
   // IsConsumable is written on every call, so false goes out as field 7 with value 0.
   bool val6=((TorneVik.Common.BasicCommodityInfo)a).IsConsumable;
   ProtoBuf.ProtoWriter.WriteFieldHeader(7,ProtoBuf.WireType.Variant,b);
   ProtoBuf.ProtoWriter.WriteBoolean(val6,b);
   int? val7=((TorneVik.Common.BasicCommodityInfo)a).Cap;
   if (val7!=null){
    int val8 = val7.GetValueOrDefault();
    ProtoBuf.ProtoWriter.WriteFieldHeader(8,ProtoBuf.WireType.Variant,b);
    ProtoBuf.ProtoWriter.WriteInt32(val8,b);
   }
   int? val9=((TorneVik.Common.BasicCommodityInfo)a).RechargeAmount;
   if (val9!=null){
    int val10 = val9.GetValueOrDefault();
    ProtoBuf.ProtoWriter.WriteFieldHeader(9,ProtoBuf.WireType.Variant,b);
    ProtoBuf.ProtoWriter.WriteInt32(val10,b);
   }
   System.TimeSpan? val11=((TorneVik.Common.BasicCommodityInfo)a).RechargeTime;
   if (val11!=null){
    System.TimeSpan val12=val11.GetValueOrDefault();
    // TimeSpan uses the length-delimited wire type because BclHelpers writes it as a small nested
    // message rather than as a single varint.
    ProtoBuf.ProtoWriter.WriteFieldHeader(10,ProtoBuf.WireType.String,b);
    ProtoBuf.BclHelpers.WriteTimeSpan(val12,b);
   }
   // Quantity belongs to InventoryInfo itself and, like CommodityId, is written even when it is 0.
   int val13=a.Quantity;
   ProtoBuf.ProtoWriter.WriteFieldHeader(101,ProtoBuf.WireType.Variant,b);
   ProtoBuf.ProtoWriter.WriteInt32(val13,b);
   System.DateTime? val14=a.RechargeStartTime;
   if (val14!=null){
    System.DateTime val15=val14.GetValueOrDefault();
    // DateTime values also go out as nested messages, under fields 102 and 103.
    ProtoBuf.ProtoWriter.WriteFieldHeader(102,ProtoBuf.WireType.String,b);
    ProtoBuf.BclHelpers.WriteDateTime(val15,b);
   }
   System.DateTime? val16=a.ModifiedDate;
   if (val16!=null){
    System.DateTime val17=val16.GetValueOrDefault();
    ProtoBuf.ProtoWriter.WriteFieldHeader(103,ProtoBuf.WireType.String,b);
    ProtoBuf.BclHelpers.WriteDateTime(val17,b);
   }
  }
 }
 /// <summary>
 /// Reads fields until ReadFieldHeader returns 0 at the end of the current message, dispatching on
 /// the field number through the nested tests. If a is passed in non-null, fields are merged into
 /// it and members missing from the input keep their values. If a field appears twice, the later
 /// occurrence overwrites the earlier one.
 /// </summary>
 private static TorneVik.Common.InventoryInfo Read(TorneVik.Common.InventoryInfo a,ProtoBuf.ProtoReader b) {
  int num;
  while ((num=b.ReadFieldHeader())>0) {
   if (num!=1) {
    if (num!=2) {
     if (num!=3) {
      if (num!=4) {
       if (num!=5) {
        if (num!=6) {
         if (num!=7) {
          if (num!=8) {
           if (num!=9) {
            if (num!=10) {
             if (num!=101) {
              if (num!=102) {
               if (num!=103) {
                // An unknown field number is skipped with SkipField. The target is still created
                // first, so even a message holding only unknown fields yields an instance.
                if (a==null) {
                 TorneVik.Common.InventoryInfo val=new TorneVik.Common.InventoryInfo();
                 // NoteObject hands the new instance to the reader right after creation, before
                 // any member is set. Every branch below repeats this same create-and-register
                 // step.
                 ProtoBuf.ProtoReader.NoteObject(val, b);
                 a=val;
                }
                b.SkipField();
               } else {
                if (a==null) {
                 TorneVik.Common.InventoryInfo val0=new TorneVik.Common.InventoryInfo();
                 ProtoBuf.ProtoReader.NoteObject(val0, b);
                 a=val0;
                }
                // Wrapping the value in DateTime? means any field 103 that is present sets
                // ModifiedDate. The member is null afterwards only if it was null before and the
                // field never appeared.
                System.DateTime? val1=new System.DateTime?(ProtoBuf.BclHelpers.ReadDateTime(b));
                a.ModifiedDate=val1;
               }
              } else {
               if (a==null) {
                TorneVik.Common.InventoryInfo val2=new TorneVik.Common.InventoryInfo();
                ProtoBuf.ProtoReader.NoteObject(val2, b);
                a=val2;
               }
               System.DateTime? val3=new System.DateTime?(ProtoBuf.BclHelpers.ReadDateTime(b));
               a.RechargeStartTime=val3;
              }
             } else {
              if (a==null) {
               TorneVik.Common.InventoryInfo val4=new TorneVik.Common.InventoryInfo();
               ProtoBuf.ProtoReader.NoteObject(val4, b);
               a=val4;
              }
              // Quantity is read as a varint Int32, matching the WriteInt32 under field 101 in
              // Write.
              int val5=b.ReadInt32();
              a.Quantity=val5;
             }
            } else {
             if (a==null) {
              TorneVik.Common.InventoryInfo val6=new TorneVik.Common.InventoryInfo();
              ProtoBuf.ProtoReader.NoteObject(val6, b);
              a=val6;
             }
             // Field 10 is read with ReadTimeSpan to mirror WriteTimeSpan. The cast to
             // BasicCommodityInfo reaches the inherited member exactly as Write does.
             System.TimeSpan? val7=new System.TimeSpan?(ProtoBuf.BclHelpers.ReadTimeSpan(b));
             ((TorneVik.Common.BasicCommodityInfo)a).RechargeTime=val7;
            }
           } else {
            if (a==null) {
             TorneVik.Common.InventoryInfo val8=new TorneVik.Common.InventoryInfo();
             ProtoBuf.ProtoReader.NoteObject(val8, b);
             a=val8;
            }
            int? val9=new int?(b.ReadInt32());
            ((TorneVik.Common.BasicCommodityInfo)a).RechargeAmount=val9;
           }
          } else {
           if (a==null) {
            TorneVik.Common.InventoryInfo val10=new TorneVik.Common.InventoryInfo();
            ProtoBuf.ProtoReader.NoteObject(val10, b);
            a=val10;
           }
           int? val11=new int?(b.ReadInt32());
           ((TorneVik.Common.BasicCommodityInfo)a).Cap=val11;
          }
         } else {
          if (a==null) {
           TorneVik.Common.InventoryInfo val12=new TorneVik.Common.InventoryInfo();
           ProtoBuf.ProtoReader.NoteObject(val12, b);
           a=val12;
          }
          bool val13=b.ReadBoolean();
          ((TorneVik.Common.BasicCommodityInfo)a).IsConsumable=val13;
         }
        } else {
         if (a==null) {
          TorneVik.Common.InventoryInfo val14=new TorneVik.Common.InventoryInfo();
          ProtoBuf.ProtoReader.NoteObject(val14, b);
          a=val14;
         }
         string val15=b.ReadString();
         // A null result from ReadString leaves the existing CategoryKey untouched. Every string
         // member in this method uses the same guard.
         if (val15!=null) ((TorneVik.Common.BasicCommodityInfo)a).CategoryKey=val15;
        }
       } else {
        if (a==null) {
         TorneVik.Common.InventoryInfo val16=new TorneVik.Common.InventoryInfo();
         ProtoBuf.ProtoReader.NoteObject(val16, b);
         a=val16;
        }
        string val17=b.ReadString();
        if (val17!=null) ((TorneVik.Common.BasicCommodityInfo)a).CommodityKey=val17;
       }
      } else {
       if (a==null) {
        TorneVik.Common.InventoryInfo val18=new TorneVik.Common.InventoryInfo();
        ProtoBuf.ProtoReader.NoteObject(val18, b);
        a=val18;
       }
       int? val19=new int?(b.ReadInt32());
       ((TorneVik.Common.BasicCommodityInfo)a).CommodityMappedValue=val19;
      }
     } else {
      if (a==null) {
       TorneVik.Common.InventoryInfo val20=new TorneVik.Common.InventoryInfo();
       ProtoBuf.ProtoReader.NoteObject(val20, b);
       a=val20;
      }
      string val21=b.ReadString();
      if (val21!=null) ((TorneVik.Common.BasicCommodityInfo)a).CommodityMappedType=val21;
     }
    } else {
     if (a==null) {
      TorneVik.Common.InventoryInfo val22=new TorneVik.Common.InventoryInfo();
      ProtoBuf.ProtoReader.NoteObject(val22, b);
      a=val22;
     }
     string val23=b.ReadString();
     if (val23!=null) ((TorneVik.Common.BasicCommodityInfo)a).CommodityName=val23;
    }
   } else {
    if (a==null) {
     TorneVik.Common.InventoryInfo val24=new TorneVik.Common.InventoryInfo();
     ProtoBuf.ProtoReader.NoteObject(val24, b);
     a=val24;
    }
    int val25=b.ReadInt32();
    ((TorneVik.Common.BasicCommodityInfo)a).CommodityId=val25;
   }
  }
  // If the input held no fields at all, the loop body never ran, so an instance is created here
  // and Read does not return null.
  if (a==null) {
   TorneVik.Common.InventoryInfo val26=new TorneVik.Common.InventoryInfo();
   ProtoBuf.ProtoReader.NoteObject(val26, b);
   a=val26;
  }
  return a;
 }
 /// <summary>
 /// Writes the enum as field 1 with a fixed number per member: Product is 0 and Offer is 1. Any
 /// other value, such as an integer cast to the enum, makes ThrowEnumException throw after the
 /// header has already been written.
 /// </summary>
 private static void Write(TorneVik.Common.InventoryItemType a,ProtoBuf.ProtoWriter b) {
  ProtoBuf.ProtoWriter.WriteFieldHeader(1,ProtoBuf.WireType.Variant,b);
  if (a!=TorneVik.Common.InventoryItemType.Product) {
   if (a!=TorneVik.Common.InventoryItemType.Offer) ProtoBuf.ProtoWriter.ThrowEnumException(b, a);
   else ProtoBuf.ProtoWriter.WriteInt32(1,b);
  } else ProtoBuf.ProtoWriter.WriteInt32(0,b);
 }
 /// <summary>
 /// Reads one Int32 without reading a field header itself, so the caller must already be positioned
 /// on the value. It maps 0 to Product and 1 to Offer. Any other number, for example 2, makes
 /// ThrowEnumException throw with the enum type and that number.
 /// </summary>
 private static TorneVik.Common.InventoryItemType Read(TorneVik.Common.InventoryItemType a,ProtoBuf.ProtoReader b) {
  TorneVik.Common.InventoryItemType result=TorneVik.Common.InventoryItemType.Product;
  int num=b.ReadInt32();
  if (num!=0) {
   if (num!=1) b.ThrowEnumException(typeof(TorneVik.Common.InventoryItemType), num);
   else result=TorneVik.Common.InventoryItemType.Offer;
  } else result=TorneVik.Common.InventoryItemType.Product;
  return result;
 }
 /// <summary>
 /// Writes a LedgerEntryType as up to three optional fields: InternalValue as field 1,
 /// TitanTransactionType as field 2 and LegacyValue as field 3. An instance with all three null
 /// writes no fields, and Read turns that back into a fresh default instance.
 /// </summary>
 private static void Write(TorneVik.Common.LedgerEntryType a,ProtoBuf.ProtoWriter b) {
  if ((object)a.GetType()!=typeof(TorneVik.Common.LedgerEntryType)) ThrowUnexpectedSubtype(typeof(TorneVik.Common.LedgerEntryType), a.GetType());
  {
   string val=a.InternalValue;
   if (val!=null) {
    ProtoBuf.ProtoWriter.WriteFieldHeader(1,ProtoBuf.WireType.String,b);
    ProtoBuf.ProtoWriter.WriteString(val,b);
   }
   string val0=a.TitanTransactionType;
   if (val0!=null) {
    ProtoBuf.ProtoWriter.WriteFieldHeader(2,ProtoBuf.WireType.String,b);
    ProtoBuf.ProtoWriter.WriteString(val0,b);
   }
   int? val1=a.LegacyValue;
   // LegacyValue is a nullable int, so a value of 0 is still written when set. Only null is left
   // out.
   if (val1!=null){
    int val2 = val1.GetValueOrDefault();
    ProtoBuf.ProtoWriter.WriteFieldHeader(3,ProtoBuf.WireType.Variant,b);
    ProtoBuf.ProtoWriter.WriteInt32(val2,b);
   }
  }
 }
 /// <summary>
 /// Uses the same loop as the InventoryInfo reader: create lazily and register, assign by field
 /// number, skip other numbers, and create after the loop if no field arrived.
 /// </summary>
 private static TorneVik.Common.LedgerEntryType Read(TorneVik.Common.LedgerEntryType a,ProtoBuf.ProtoReader b) {
  int num;
  while ((num=b.ReadFieldHeader())>0) {
   if (num!=1) {
    if (num!=2) {
     if (num!=3) {
      if (a==null) {
       TorneVik.Common.LedgerEntryType val=new TorneVik.Common.LedgerEntryType();
       ProtoBuf.ProtoReader.NoteObject(val, b);
       a=val;
      }
      b.SkipField();
     } else {
      if (a==null) {
       TorneVik.Common.LedgerEntryType val0=new TorneVik.Common.LedgerEntryType();
       ProtoBuf.ProtoReader.NoteObject(val0, b);
       a=val0;
      }
      // A field 3 that is present always gives a non-null LegacyValue, even when the value is 0.
      int? val1=new int?(b.ReadInt32());
      a.LegacyValue=val1;
     }
    } else {
     if (a==null) {
      TorneVik.Common.LedgerEntryType val2=new TorneVik.Common.LedgerEntryType();
      ProtoBuf.ProtoReader.NoteObject(val2, b);
      a=val2;
     }
     string val3=b.ReadString();
     if (val3!=null) a.TitanTransactionType=val3;
    }
   } else {
    if (a==null) {
     TorneVik.Common.LedgerEntryType val4=new TorneVik.Common.LedgerEntryType();
     ProtoBuf.ProtoReader.NoteObject(val4, b);
     a=val4;
    }
    string val5=b.ReadString();
    if (val5!=null) a.InternalValue=val5;
   }
  }
  if (a==null) {
   TorneVik.Common.LedgerEntryType val6=new TorneVik.Common.LedgerEntryType();
   ProtoBuf.ProtoReader.NoteObject(val6, b);
   a=val6;
  }
  return a;
 }
 /// <summary>
 /// Writes a ProductInfo as fields 1 to 9. Id, Price, Quantity and IsOnSale are value types and go
 /// out on every call. Sku, Title, SubTitle, BannerType and BannerText are left out when null.
 /// </summary>
 private static void Write(TorneVik.Common.ProductInfo a,ProtoBuf.ProtoWriter b) {
  if ((object)a.GetType()!=typeof(TorneVik.Common.ProductInfo)) ThrowUnexpectedSubtype(typeof(TorneVik.Common.ProductInfo), a.GetType());
  {
   int val=a.Id;
   ProtoBuf.ProtoWriter.WriteFieldHeader(1,ProtoBuf.WireType.Variant,b);
   ProtoBuf.ProtoWriter.WriteInt32(val,b);
   string val0=a.Sku;
   if (val0!=null) {
    ProtoBuf.ProtoWriter.WriteFieldHeader(2,ProtoBuf.WireType.String,b);
    ProtoBuf.ProtoWriter.WriteString(val0,b);
   }
   string val1=a.Title;
   if (val1!=null) {
    ProtoBuf.ProtoWriter.WriteFieldHeader(3,ProtoBuf.WireType.String,b);
    ProtoBuf.ProtoWriter.WriteString(val1,b);
   }
   string val2=a.SubTitle;
   if (val2!=null) {
    ProtoBuf.ProtoWriter.WriteFieldHeader(4,ProtoBuf.WireType.String,b);
    ProtoBuf.ProtoWriter.WriteString(val2,b);
   }
   decimal val3=a.Price;
   // BclHelpers writes the decimal Price as a nested message, which is why the wire type is
   // length-delimited. A value such as 4.99 keeps its exact decimal form instead of passing
   // through a floating-point type.
   ProtoBuf.ProtoWriter.WriteFieldHeader(5,ProtoBuf.WireType.String,b);
   ProtoBuf.BclHelpers.WriteDecimal(val3,b);
   int val4=a.Quantity;
   ProtoBuf.ProtoWriter.WriteFieldHeader(6,ProtoBuf.WireType.Variant,b);
   ProtoBuf.ProtoWriter.WriteInt32(val4,b);
   int? val5=a.BannerType;
   if (val5!=null){
    int val6 = val5.GetValueOrDefault();
    ProtoBuf.ProtoWriter.WriteFieldHeader(7,ProtoBuf.WireType.Variant,b);
    ProtoBuf.ProtoWriter.WriteInt32(val6,b);
   }
   string val7=a.BannerText;
   if (val7!=null) {
    ProtoBuf.ProtoWriter.WriteFieldHeader(8,ProtoBuf.WireType.String,b);
    ProtoBuf.ProtoWriter.WriteString(val7,b);
   }
   bool val8=a.IsOnSale;
   ProtoBuf.ProtoWriter.WriteFieldHeader(9,ProtoBuf.WireType.Variant,b);
   ProtoBuf.ProtoWriter.WriteBoolean(val8,b);
  }
 }
 /// <summary>
 /// Mirrors the writer. Field 5 is read through ReadDecimal, fields 1, 6 and 7 as varint Int32,
 /// field 9 as a Boolean, and fields 2, 3, 4 and 8 as strings. Fields are merged into a when it is
 /// given.
 /// </summary>
 private static TorneVik.Common.ProductInfo Read(TorneVik.Common.ProductInfo a,ProtoBuf.ProtoReader b) {
  int num;
  while ((num=b.ReadFieldHeader())>0) {
   if (num!=1) {
    if (num!=2) {
     if (num!=3) {
      if (num!=4) {
       if (num!=5) {
        if (num!=6) {
         if (num!=7) {
          if (num!=8) {
           if (num!=9) {
            if (a==null) {
             TorneVik.Common.ProductInfo val=new TorneVik.Common.ProductInfo();
             ProtoBuf.ProtoReader.NoteObject(val, b);
             a=val;
            }
            b.SkipField();
           } else {
            if (a==null) {
             TorneVik.Common.ProductInfo val0=new TorneVik.Common.ProductInfo();
             ProtoBuf.ProtoReader.NoteObject(val0, b);
             a=val0;
            }
            bool val1=b.ReadBoolean();
            a.IsOnSale=val1;
           }
          } else {
           if (a==null) {
            TorneVik.Common.ProductInfo val2=new TorneVik.Common.ProductInfo();
            ProtoBuf.ProtoReader.NoteObject(val2, b);
            a=val2;
           }
           string val3=b.ReadString();
           if (val3!=null) a.BannerText=val3;
          }
         } else {
          if (a==null) {
           TorneVik.Common.ProductInfo val4=new TorneVik.Common.ProductInfo();
           ProtoBuf.ProtoReader.NoteObject(val4, b);
           a=val4;
          }
          // BannerType becomes non-null whenever field 7 is present. If field 7 is absent, the
          // member stays as it was.
          int? val5=new int?(b.ReadInt32());
          a.BannerType=val5;
         }
        } else {
         if (a==null) {
          TorneVik.Common.ProductInfo val6=new TorneVik.Common.ProductInfo();
          ProtoBuf.ProtoReader.NoteObject(val6, b);
          a=val6;
         }
         int val7=b.ReadInt32();
         a.Quantity=val7;
        }
       } else {
        if (a==null) {
         TorneVik.Common.ProductInfo val8=new TorneVik.Common.ProductInfo();
         ProtoBuf.ProtoReader.NoteObject(val8, b);
         a=val8;
        }
        decimal val9=ProtoBuf.BclHelpers.ReadDecimal(b);
        a.Price=val9;
       }
      } else {
       if (a==null) {
        TorneVik.Common.ProductInfo val10=new TorneVik.Common.ProductInfo();
        ProtoBuf.ProtoReader.NoteObject(val10, b);
        a=val10;
       }
       string val11=b.ReadString();
       if (val11!=null) a.SubTitle=val11;
      }
     } else {
      if (a==null) {
       TorneVik.Common.ProductInfo val12=new TorneVik.Common.ProductInfo();
       ProtoBuf.ProtoReader.NoteObject(val12, b);
       a=val12;
      }
      string val13=b.ReadString();
      if (val13!=null) a.Title=val13;
     }
    } else {
     if (a==null) {
      TorneVik.Common.ProductInfo val14=new TorneVik.Common.ProductInfo();
      ProtoBuf.ProtoReader.NoteObject(val14, b);
      a=val14;
     }
     string val15=b.ReadString();
     if (val15!=null) a.Sku=val15;
    }
   } else {
    if (a==null) {
     TorneVik.Common.ProductInfo val16=new TorneVik.Common.ProductInfo();
     ProtoBuf.ProtoReader.NoteObject(val16, b);
     a=val16;
    }
    int val17=b.ReadInt32();
    a.Id=val17;
   }
  }
  // An empty message still produces a ProductInfo here rather than null.
  if (a==null) {
   TorneVik.Common.ProductInfo val18=new TorneVik.Common.ProductInfo();
   ProtoBuf.ProtoReader.NoteObject(val18, b);
   a=val18;
  }
  return a;
 }
 /// <summary>
 /// Writes each element of Rewards as its own field 1 sub-item, then RankThreshold as field 2 and
 /// RankMethod as field 3.
 /// </summary>
 private static void Write(TorneVik.Common.RankRewardModel a,ProtoBuf.ProtoWriter b) {
  if ((object)a.GetType()!=typeof(TorneVik.Common.RankRewardModel)) ThrowUnexpectedSubtype(typeof(TorneVik.Common.RankRewardModel), a.GetType());
  {
   System.Collections.Generic.List<TorneVik.Common.RewardModel> val=a.Rewards;
   // A null list writes nothing, and so does an empty one, so the reader cannot tell the two
   // apart.
   if (val!=null) {
    System.Collections.Generic.List<TorneVik.Common.RewardModel>.Enumerator val0=val.GetEnumerator();
    // The try/finally disposes the list enumerator even if writing an element throws.
    try {
     while (val0.MoveNext()) {
      TorneVik.Common.RewardModel val1=val0.Current;
      {
       ProtoBuf.ProtoWriter.WriteFieldHeader(1,ProtoBuf.WireType.String,b);
       // StartSubItem opens a length-prefixed region for one RewardModel, the RewardModel overload
       // of Write fills it, and EndSubItem closes it. The three calls must stay paired in this
       // order or the length prefix will not match the bytes written.
       ProtoBuf.SubItemToken val2=ProtoBuf.ProtoWriter.StartSubItem(val1,b);
       Write(val1,b);
       ProtoBuf.ProtoWriter.EndSubItem(val2,b);
      }
     }
    } finally {
     ((System.IDisposable)val0).Dispose();
    }
   }
   int val3=a.RankThreshold;
   ProtoBuf.ProtoWriter.WriteFieldHeader(2,ProtoBuf.WireType.Variant,b);
   ProtoBuf.ProtoWriter.WriteInt32(val3,b);
   // RankMethod is mapped inline: Average is 0 and MyScore is 1. Any other value throws after the
   // header for field 3 has been written.
   TorneVik.Common.LeaderboardRankMethod val4=a.RankMethod;
   ProtoBuf.ProtoWriter.WriteFieldHeader(3,ProtoBuf.WireType.Variant,b);
   TorneVik.Common.LeaderboardRankMethod val5=val4;
   if (val5!=TorneVik.Common.LeaderboardRankMethod.Average) {
    if (val5!=TorneVik.Common.LeaderboardRankMethod.MyScore) ProtoBuf.ProtoWriter.ThrowEnumException(b, val5);
    else ProtoBuf.ProtoWriter.WriteInt32(1,b);
   } else ProtoBuf.ProtoWriter.WriteInt32(0,b);
  }
 }
 /// <summary>
 /// Reads fields until the message ends. The local val holds the decoded RankMethod and starts as
 /// Average. It is assigned to the model only when field 3 arrives, so input without field 3 leaves
 /// RankMethod untouched.
 /// </summary>
 private static TorneVik.Common.RankRewardModel Read(TorneVik.Common.RankRewardModel a,ProtoBuf.ProtoReader b) {
  TorneVik.Common.LeaderboardRankMethod val=TorneVik.Common.LeaderboardRankMethod.Average;
  int num;
  while ((num=b.ReadFieldHeader())>0) {
   System.Collections.Generic.List<TorneVik.Common.RewardModel> val0;
   if (num!=1) {
    if (num!=2) {
     if (num!=3) {
      if (a==null) {
       TorneVik.Common.RankRewardModel val1=new TorneVik.Common.RankRewardModel();
       ProtoBuf.ProtoReader.NoteObject(val1, b);
       a=val1;
      }
      b.SkipField();
     } else {
      if (a==null) {
       TorneVik.Common.RankRewardModel val2=new TorneVik.Common.RankRewardModel();
       ProtoBuf.ProtoReader.NoteObject(val2, b);
       a=val2;
      }
      // Field 3 maps 0 back to Average and 1 to MyScore. Any other number, such as 5, throws
      // through ThrowEnumException.
      int num0=b.ReadInt32();
      if (num0!=0) {
       if (num0!=1) b.ThrowEnumException(typeof(TorneVik.Common.LeaderboardRankMethod), num0);
       else val=TorneVik.Common.LeaderboardRankMethod.MyScore;
      } else val=TorneVik.Common.LeaderboardRankMethod.Average;
      TorneVik.Common.LeaderboardRankMethod val3=val;
      a.RankMethod=val3;
     }
    } else {
     if (a==null) {
      TorneVik.Common.RankRewardModel val4=new TorneVik.Common.RankRewardModel();
      ProtoBuf.ProtoReader.NoteObject(val4, b);
      a=val4;
     }
     int val5=b.ReadInt32();
     a.RankThreshold=val5;
    }
   } else {
    if (a==null) {
     TorneVik.Common.RankRewardModel val6=new TorneVik.Common.RankRewardModel();
     ProtoBuf.ProtoReader.NoteObject(val6, b);
     a=val6;
    }
    // Rewards are appended to the list the model already has, or to a new list if it has none.
    // val7 remembers which list was there, so the property is set only when a new list was
    // created.
    val0=a.Rewards;
    System.Collections.Generic.List<TorneVik.Common.RewardModel> val7=val0;
    if (val0==null) val0=new System.Collections.Generic.List<TorneVik.Common.RewardModel>();
    // The do-while reads one RewardModel per sub-item and continues while the next header is again
    // field 1, so consecutive elements are consumed in one pass. A header with any other number is
    // left for the outer loop to handle.
    int val8=b.FieldNumber;
    do {
     System.Collections.Generic.List<TorneVik.Common.RewardModel> val9=val0;
     ProtoBuf.SubItemToken val10=ProtoBuf.ProtoReader.StartSubItem(b);
     // Passing null as the target makes each element read into a new RewardModel.
     TorneVik.Common.RewardModel val11=Read((TorneVik.Common.RewardModel)null,b);
     ProtoBuf.ProtoReader.EndSubItem(val10,b);
     val9.Add(val11);
    } while (b.TryReadFieldHeader(val8));
    // Example: a model that already holds 2 rewards, read from input with 3 field-1 items, ends
    // with 5 rewards in the same list object, and the property is not reassigned. A model whose
    // Rewards was null gets a new 3-item list assigned instead.
    System.Collections.Generic.List<TorneVik.Common.RewardModel> val12=object.ReferenceEquals(val7, val0) ? null : val0;
    if (val12!=null) a.Rewards=val12;
   }
  }
  if (a==null) {
   TorneVik.Common.RankRewardModel val13=new TorneVik.Common.RankRewardModel();
   ProtoBuf.ProtoReader.NoteObject(val13, b);
   a=val13;
  }
  return a;
 }
 /// <summary>
 /// Writes the enum as field 1 with fixed numbers: Undefined 0, Create 1, Update 2, Delete 3,
 /// Restore 4, Start 5 and End 6. Any other value throws through ThrowEnumException. The Read
 /// overload below uses the same table, so renumbering one side breaks the other.
 /// </summary>
 private static void Write(TorneVik.Common.ReferenceAction a,ProtoBuf.ProtoWriter b) {
  ProtoBuf.ProtoWriter.WriteFieldHeader(1,ProtoBuf.WireType.Variant,b);
  if (a!=TorneVik.Common.ReferenceAction.Undefined) {
   if (a!=TorneVik.Common.ReferenceAction.Create) {
    if (a!=TorneVik.Common.ReferenceAction.Update) {
     if (a!=TorneVik.Common.ReferenceAction.Delete) {
      if (a!=TorneVik.Common.ReferenceAction.Restore) {
       if (a!=TorneVik.Common.ReferenceAction.Start) {
        if (a!=TorneVik.Common.ReferenceAction.End) ProtoBuf.ProtoWriter.ThrowEnumException(b, a);
        else ProtoBuf.ProtoWriter.WriteInt32(6,b);
       } else ProtoBuf.ProtoWriter.WriteInt32(5,b);
      } else ProtoBuf.ProtoWriter.WriteInt32(4,b);
     } else ProtoBuf.ProtoWriter.WriteInt32(3,b);
    } else ProtoBuf.ProtoWriter.WriteInt32(2,b);
   } else ProtoBuf.ProtoWriter.WriteInt32(1,b);
  } else ProtoBuf.ProtoWriter.WriteInt32(0,b);
 }
 /// <summary>
 /// Reads one Int32 without reading a field header of its own, and maps 0 to 6 back to the members.
 /// For example, 4 gives Restore and 7 throws.
 /// </summary>
 private static TorneVik.Common.ReferenceAction Read(TorneVik.Common.ReferenceAction a,ProtoBuf.ProtoReader b) {
  TorneVik.Common.ReferenceAction result=TorneVik.Common.ReferenceAction.Undefined;
  int num=b.ReadInt32();
  if (num!=0) {
   if (num!=1) {
    if (num!=2) {
     if (num!=3) {
      if (num!=4) {
       if (num!=5) {
        if (num!=6) b.ThrowEnumException(typeof(TorneVik.Common.ReferenceAction), num);
        else result=TorneVik.Common.ReferenceAction.End;
       } else result=TorneVik.Common.ReferenceAction.Start;
      } else result=TorneVik.Common.ReferenceAction.Restore;
     } else result=TorneVik.Common.ReferenceAction.Delete;
    } else result=TorneVik.Common.ReferenceAction.Update;
   } else result=TorneVik.Common.ReferenceAction.Create;
  } else result=TorneVik.Common.ReferenceAction.Undefined;
  return result;
 }
 /// <summary>
 /// Writes a ReferenceType after the same exact-type check, in the same shape as LedgerEntryType.
 /// InternalValue goes out as field 1, TitanGameType as field 2 and LegacyValue as field 3, each
 /// only when non-null.
 /// </summary>
 private static void Write(TorneVik.Common.ReferenceType a,ProtoBuf.ProtoWriter b) {
  if ((object)a.GetType()!=typeof(TorneVik.Common.ReferenceType)) ThrowUnexpectedSubtype(typeof(TorneVik.Common.ReferenceType), a.GetType());
  {
   string val=a.InternalValue;
   if (val!=null) {
    ProtoBuf.ProtoWriter.WriteFieldHeader(1,ProtoBuf.WireType.String,b);
    ProtoBuf.ProtoWriter.WriteString(val,b);
   }
   string val0=a.TitanGameType;
   if (val0!=null) {
    ProtoBuf.ProtoWriter.WriteFieldHeader(2,ProtoBuf.WireType.String,b);
    ProtoBuf.ProtoWriter.WriteString(val0,b);
   }
   int? val1=a.LegacyValue;
   if (val1!=null){
    int val2 = val1.GetValueOrDefault();
    ProtoBuf.ProtoWriter.WriteFieldHeader(3,ProtoBuf.WireType.Variant,b);
    ProtoBuf.ProtoWriter.WriteInt32(val2,b);
   }
  }
 }
}
}
