// The namespaces that the game files' using lines name; nothing in them is used, so they are empty.

namespace Torlanor {}
namespace Gardeto.Data {}
namespace LORVEFEN.Crypt {}
namespace MomoAction {}
namespace Message {}
namespace AssemblyCSharp {}
namespace NetworkProcess {}
namespace CsvReader {}
namespace CsvReader.Master {}
namespace CsvReader.CsvData {}
namespace Consts.UnitAttribute.Types {}
