// Namespaces that the IDE's files name only in a using line. ZDebug and OutputFormatter belong to
// outside libraries of which the IDE uses nothing; the others are the IDE's own.
namespace ZDebug { }
namespace OutputFormatter { }
namespace IDE.Main { }
namespace IDE.Src.Debuger { }
namespace IDE.Src.USBDriver { }
namespace IDE.Src.USBDriver.Dialog { }
namespace IDE.Src.Utils { }
namespace IDE.Src.Utils.LocaleRes { }
