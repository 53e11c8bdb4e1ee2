using BrasaZa.DataSources.Interfaces;
using BrasaZa.OctaneSdk.Interfaces;

namespace BrasaZa.OctaneSdk.Regulatory.Interfaces
{
    /// <summary>
    /// A reader that runs regulatory test transmissions.
    /// </summary>
    public interface IOctaneRegulatoryDataSource : IDataSource, IOctaneSdkRegulatory
    {
    }
}
