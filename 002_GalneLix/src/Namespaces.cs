/*
 * Namespaces that given files import without using any type from them (gaps.md, "Namespaces
 * required only by using directives"). Declaring them lets those using directives compile; no
 * type is added to them.
 */
namespace LiveCharts.Defaults { }
namespace LiveCharts.Wpf.Points { }
namespace Seltefen.D { }
namespace Seltefen.DTC { }
namespace Seltefen.IoInterface.UsbInterface { }
namespace Seltefen.PPC.Log { }
namespace Seltefen.SF { }
namespace Seltefen.ViewModels { }
