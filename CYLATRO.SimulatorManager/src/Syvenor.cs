// Namespaces that the sources import without using a type from them: declared here so that their
// using directives compile. The hierarchy type enum the sources use in namespace Syvenor follows.
namespace Syvenor.Core { }
namespace Syvenor.Core.CoreBase { }
namespace Syvenor.Core.Database { }
namespace Syvenor.Core.Expressions { }
namespace Syvenor.Core.Interfaces { }
namespace Syvenor.Core.Schedule { }
namespace Syvenor.Core.SimulationControllerInfo { }
namespace Syvenor.Jemnet { }
namespace Syvenor.PlantDataEditor { }
namespace Syvenor.SyvenorResults { }
namespace CYLATRO.General.BatchFile { }
namespace CYLATRO.Envelope { }
namespace CYLATRO.SimulatorManager.Exceptions { }

namespace Syvenor
{
	/// <summary>
	/// Hierarchy item types, with the values of GUI32.HierTypeConstants. The two spreadsheet
	/// utility types are in no GUI32 copy; their values are inferred (the next free numbers).
	/// </summary>
	public enum HierTypeConstants
	{
		kHIERTYPE_INVALID = 0,
		kHIERTYPE_BRANCH = 2,
		kHIERTYPE_BUFFER = 3,
		kHIERTYPE_GROUP = 4,
		kHIERTYPE_PBLOCK = 5,
		kHIERTYPE_PUNIT = 6,
		kHIERTYPE_UELMT = 7,
		kHIERTYPE_CELMT = 8,
		kHIERTYPE_SELMT = 9,
		kHIERTYPE_UFMOD = 10,
		kHIERTYPE_SFMOD = 11,
		kHIERTYPE_BLACKBOX = 16,
		kHIERTYPE_RESOURCEPROF = 19,
		kHIERTYPE_TARORESSKILL = 27,
		kHIERTYPE_TARORESCREW = 28,
		kHIERTYPE_TARORESCONSUMABLE = 29,
		kHIERTYPE_TARORESSPARE = 30,
		kHIERTYPE_TARORESSAFETY = 31,
		kHIERTYPE_TARORESTRANSPORT = 32,
		kHIERTYPE_TARORESACCESSORY = 33,
		kHIERTYPE_TAROINSTALLATIONDATA = 42,
		kHIERTYPE_SFACT = 46,
		kHIERTYPE_SUBNET = 47,
		kHIERTYPE_MAROSRESVESSEL = 59,
		kHIERTYPE_MAROSRESMANPOWER = 60,
		kHIERTYPE_MAROSRESTOOL = 61,
		kHIERTYPE_MAROSRESSPARE = 62,
		kHIERTYPE_MAROSRESGROUP = 63,
		kHIERTYPE_MAROSRESMISC = 64,
		kHIERTYPE_MAROSRESOURCEPROF = 65,
		kHIERTYPE_MAROSWORKZONE = 67,
		kHIERTYPE_FLARINGLIMIT = 71,
		kHIERTYPE_BYPASSOP = 81,
		kHIERTYPE_REFBERTH = 99,
		kHIERTYPE_REFTRANSPORT = 101,
		kHIERTYPE_REFALTERNATEFEED = 105,
		kHIERTYPE_REFRESOURCESUBNET = 110,
		kHIERTYPE_MAROSPREADSHEETUTILITY = 119,
		kHIERTYPE_TAROSPREADSHEETUTILITY = 120,
	}
}
