/*
 * The enumerations the document model stores as numbers in the project XML. The values are taken,
 * label by label, from the same enumerations in the grid parts (GUI32 kHIERTYPE_*, the eFail* and
 * eRep* enums of the equipment and scheduled grids, the frequency units of the scheduled grid),
 * which read and write the same attributes. Members that no part numbers are marked as such.
 */
namespace DocumentModel.Interfaces.Enums
{
    public enum HierTypeConstants
    {
        kNullType = 0,
        kNode = 1,
        kBranch = 2,
        HIERTYPE_BRANCH = kBranch,
        kBuffer = 3,
        kGroup = 4,
        HIERTYPE_GROUP = kGroup,
        kParallelBlock = 5,
        HIERTYPE_PBLOCK = kParallelBlock,
        kParallelBlockUnit = 6,
        HIERTYPE_PUNIT = kParallelBlockUnit,
        kUnscheduled = 7,
        HIERTYPE_UELMT = kUnscheduled,
        kCondEvent = 8,
        HIERTYPE_CEL = kCondEvent,
        kScheduledElement = 9,
        HIERTYPE_SELMT = kScheduledElement,
        kFailureMode = 10,
        HIERTYPE_UF = kFailureMode,
        kScheduledActivity = 11,
        ebkOrganizationalView = 16,
        HIERTYPE_BLACKBOX = ebkOrganizationalView,
        ebkAvailableResources = 17,
        ebkMaintenanceStrategies = 18,
        ebkMaintenanceProfile = 19,
        ebkSkillData = 27,
        ebkCrewData = 28,
        ebkConsumableData = 29,
        ebkSpareData = 30,
        ebkSafetyData = 31,
        ebkVesselData = 32,
        ebkAccessoryData = 33,
        ebkFolder = 34,
        ebkOperationalAvailabilityRecovery = 35,
        ebkTrigger = 36,
        ebkPlannedMaintenanceGroup = 37,
        ebkPlannedMaintenance = 38,
        ebkMutualExcGroup = 39,
        ebkMutualExcPlannedMaint = 40,
        Location = 42,
        ebkScheduledActivity = 46,
        HIERTYPE_SA = ebkScheduledActivity,
        ebkSubNetwork = 47,
        HIERTYPE_SUBNET = ebkSubNetwork,
        ebkVesselResource = 53,
        ebkManpowerResource = 54,
        ebkToolResource = 55,
        ebkSpareResource = 56,
        ebkGroupResource = 57,
        ebkMiscellaneousResource = 58,
        ebkVesselUtility = 59,
        ebkManpowerUtility = 60,
        ebkToolUtility = 61,
        ebkSpareUtility = 62,
        ebkGroupUtility = 63,
        ebkMiscellaneousUtility = 64,
        ebkResourceProfile = 65,
        ebkWorkZoneContainer = 66,
        ebkWorkZone = 67,
        ebkFlaringLimitData = 71,
        ebkBypassEventData = 81,
        HIERTYPE_REFBERTH = 99,
        HIERTYPE_REFTRANSPORT = 101,
        // No part numbers these two; values chosen outside the known range.
        HIERTYPE_FACILITY = 1001,
        HIERTYPE_SA_HAZOP = 1002,
    }
}

namespace Syvenor.DocumentModel.Interfaces
{
    public enum FailureType
    {
        Rod = 0,
        RodExponential = 1,
        Exponential = 2,
        eExponential = Exponential,
        Normal = 3,
        RandomFixed = 4,
        Random = 5,
        Rectangular = 6,
        Triangular = 7,
        Weibull = 8,
        WeibullTimeDelay = 9,
        WeibullAgeAtStartup = 10,
        WeibullFor1stFailure = 11,
        Unused = 12,
        ConstantProbabilityForOperationalCheck = 14,
        ConstantProbabilityAtPlatformArrival = 15,
        ConstantProbabilityAtPlatformDeparture = 16,
        ConstantProbabilityAtAllStationsArrival = 17,
        ConstantProbabilityAtAllStationsDeparture = 18,
        ConstantProbabilityAtStartStations = 19,
        ConstantProbabilityEnRoute = 20,
        Table = 21,
        eCDF = Table,
        CDFTable = Table,
        BufferTrigger = 22,
        MilesBased = 23,
        Lognormal = 24,
        // No part numbers the types below; they follow on after the last known value.
        MilesBasedExponential = 25,
        Linear = 26,
        Fixed = 27,
        Seasonal = 28,
        Method = 29,
        PBD = 30,
        ExtremeLargeBlock = 31,
    }

    public enum RepairType
    {
        Conditional = 0,
        CONSTANT_TIME = 1,
        eConstant = CONSTANT_TIME,
        EXPONENTIAL = 2,
        LOGNORMAL = 3,
        eLogNormal = LOGNORMAL,
        NORMAL = 4,
        NORMAL_RBD = NORMAL,
        RECTANGULAR = 5,
        TRIANGULAR = 7,
        WEIBULL = 8,
        TIMEDELAY_WEIBULL = 9,
        NONE = 10,
        MULTI_LIFE = 11,
        CDF_TABLE = 12,
        CDF = CDF_TABLE,
        eCDF = CDF_TABLE,
        SEASONAL = 99,
        eSeasonal = SEASONAL,
        // No part numbers this type; value chosen outside the known range.
        RENEWAL = 100,
    }

    public enum FrequencyUnitsType
    {
        F_NONE = -1,
        YEARS = 0,
        MONTHS = 1,
        WEEKS = 2,
        DAYS = 3,
    }

    /// <summary>
    /// Only the default is named in the sources; other stored values pass through as numbers.
    /// </summary>
    public enum UnitModeType
    {
        HardMass = 0,
    }

    /// <summary>
    /// Only the default is named in the sources; 0 is the volume format of the parallel block grid.
    /// </summary>
    public enum RateFormatType
    {
        Default = 0,
    }
}

namespace CreateXMLPrimitives
{
}
