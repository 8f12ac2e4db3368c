/*
 * Wraps a FrequencyUnitsType value so it can be shown as text. Description and ToString both ask
 * ScheduledActivity for the enum's string, and IsTheBaseDefaultValue is a plain flag that callers
 * set.
 */
using Syvenor.DocumentModel.Interfaces;

namespace Syvenor.DocumentModel {
  public class FrequencyUnitsWrapper : IHasBaseDefaultValue {
    public FrequencyUnitsType UnitsType { get; set; }
    public string Description {
      get {
        return ScheduledActivity.GetFrequencyUnitsStringFromEnum(UnitsType);
      }
    }

    public bool IsTheBaseDefaultValue {      get;      set;    }

    public FrequencyUnitsWrapper(FrequencyUnitsType type) {
      UnitsType = type;
    }

    public override string ToString() {
      return ScheduledActivity.GetFrequencyUnitsStringFromEnum(UnitsType);
    }
  }
}
