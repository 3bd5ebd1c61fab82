// Stand-in for ESRI ArcObjects (ESRI.ArcGIS.esriSystem): only the members this project calls.
namespace ESRI.ArcGIS.esriSystem
{
    /// <summary>
    /// An object that can copy itself.
    /// </summary>
    public interface IClone
    {
        /// <summary>
        /// Returns an independent copy of the object.
        /// </summary>
        IClone Clone();
    }
}
