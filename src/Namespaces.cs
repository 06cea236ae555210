// Namespaces that the controllers import but take nothing from.
namespace RAZR { }
namespace RAZR.Mapper { }
namespace RAZR.Controller { }
namespace RAZR.Controller.Response { }
namespace TALVARIO.DB { }
namespace Valrelio.Entity.SO { }
namespace Valrelio.Entity.Models { }
namespace Valrelio.Entity.ViewModels { }
namespace Valrelio.Entity.Dtos { }
namespace Valrelio.Entity.Dtos.InputDtos { }

