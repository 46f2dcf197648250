// Namespaces that files import (`using`) but whose types, if any, are not among these scripts.
// Declaring them lets those using directives resolve; no type of theirs is used.
namespace BRANOVIA { }
namespace MoonShader { }
namespace res { }
namespace Sec { }
namespace Protocol { }
namespace DataContainer { }
namespace DeviceDB { }
namespace WELDAREL_COMMON { }
namespace ETM { }
