using TorneVik.Common;

namespace MeldeVex.Common.Models.Economy
{
  /// <summary>
  /// Adds two wheel reference types. The protected constructor limits creating instances to this
  /// class and its subclasses, and both instances supply only an internal value.
  /// </summary>
  public class WheelReferenceType : ReferenceType
  {
    protected WheelReferenceType(string internalValue, string titanGameType = null, int? legacyValue = null)
      : base(internalValue, titanGameType, legacyValue)
    {
    }
    
    
    public static readonly WheelReferenceType WheelShowId = new WheelReferenceType("ShowId");
    public static readonly WheelReferenceType Location = new WheelReferenceType("Location");
  }
}
