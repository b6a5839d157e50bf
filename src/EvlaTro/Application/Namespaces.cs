// Namespaces InspectionController imports that hold no type of their own
namespace EvlaTro.Application.Busines.TableStructure { }
namespace EvlaTro.Application.Entity.LogManage { }
namespace EvlaTro.Application.Service.BasisManage { }
