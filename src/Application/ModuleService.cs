/*
 * Manages recommendation modules and the products linked to them through ModuleProduct rows.
 * Module details and the paged product list share one query. That query looks up each product's
 * PartNo by ProductID and leaves it null when the product is missing.
 */
namespace Valrelio.Application;

/// <summary>推荐专栏及其产品</summary>
public class ModuleService : BaseService
{
    public PageResult<Module> GetModulePageList(ModuleQuery param) =>
        Db.Set<Module>().Where(m => string.IsNullOrEmpty(param.ModuleName) || m.ModuleName.Contains(param.ModuleName)).OrderBy(m => m.Sort).ToPageResult(param);

    public ModuleEx GetModule(int moduleId) =>
        Get<Module>(moduleId) is { } module ? Map(module, new ModuleEx { Products = ModuleProducts(moduleId).ToList() }) : null;

    public int AddModule(ModuleInputDto dto) => (int)Save(Map(dto, new Module()));
    public int UpdateModule(int moduleId, ModuleInputDto dto) => (int)Save(Map(dto, Get<Module>(moduleId) ?? new Module()));

    public void DeleteModule(int moduleId)
    {
        // The module's product links are cleared through Replace with an empty list before the
        // module itself is deleted.
        Replace<ModuleProduct>(p => p.ModuleID == moduleId, []);
        Delete<Module>(moduleId);
    }

    IQueryable<ModuleProductEx> ModuleProducts(int moduleId) => Db.Set<ModuleProduct>().Where(p => p.ModuleID == moduleId).OrderBy(p => p.ID)
        .Select(p => new ModuleProductEx { ID = p.ID, ModuleID = p.ModuleID, ProductID = p.ProductID, PartNo = Db.Set<Product>().Where(x => x.ID == p.ProductID).Select(x => x.PartNo).FirstOrDefault() });

    public PageResult<ModuleProductEx> GetModuleProductPageList(ModuleProductQuery query) => ModuleProducts(query.ModuleID).ToPageResult(query);

    public void AddModuleProduct(ModuleProductInputDto dto)
    {
        // Products already linked are skipped, so adding an ID again does not create a duplicate
        // link. Except also drops duplicates within ProductIds.
        var linked = Db.Set<ModuleProduct>().Where(p => p.ModuleID == dto.ModuleID).Select(p => p.ProductID).ToList();
        Db.AddRange(dto.ProductIds.Except(linked).Select(id => new ModuleProduct { ModuleID = dto.ModuleID, ProductID = id }));
        Db.SaveChanges();
    }

    public void DelModuleProduct(ModuleProductInputDto dto) => Replace<ModuleProduct>(p => p.ModuleID == dto.ModuleID && dto.ProductIds.Contains(p.ProductID), []);
}
