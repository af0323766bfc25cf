/*
 * Namespaces of the program's own libraries that its files import without using any type from
 * them. Declaring them lets those using directives compile; no type is added to them.
 */
namespace Seltefen.D { }
namespace Seltefen.DTC { }
namespace Seltefen.IoInterface.UsbInterface { }
namespace Seltefen.PPC.Log { }
namespace Seltefen.SF { }
namespace Seltefen.ViewModels { }
