/*
 * Exposes the product model reported by an Atlas data source.
 */
namespace BrasaZa.Atlas.Interfaces
{
    public interface IAtlasDataSource
    {
        string ProductModel { get; }
    }
}
