using System;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface ICategoryService : IObjectService<Category>
    {
        /// <summary>The category with the users it is shared to.</summary>
        new CategoryLong Get(Guid categoryId);

        CategoryLong Save(CategoryLong categoryLong, bool notifySharedUsers);
        void Update(CategoryLong categoryLong);
    }
}
