// Stand-in for ESRI ArcObjects (ESRI.ArcGIS.Carto): a map that holds layers, and a feature layer that
// holds an in-memory feature class.
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Carto
{
    /// <summary>
    /// A layer of a map.
    /// </summary>
    public interface ILayer
    {
    }

    /// <summary>
    /// A layer that draws a feature class.
    /// </summary>
    public interface IFeatureLayer : ILayer
    {
        /// <summary>
        /// The layer's feature class (null until set).
        /// </summary>
        IFeatureClass FeatureClass { get; set; }
    }

    /// <summary>
    /// A map: an ordered list of layers.
    /// </summary>
    public interface IMap
    {
        /// <summary>
        /// Number of layers in the map.
        /// </summary>
        int LayerCount { get; }

        /// <summary>
        /// The layer at the given index (0 is the first one added).
        /// </summary>
        ILayer get_Layer(int Index);

        /// <summary>
        /// Adds a layer at the end of the map.
        /// </summary>
        void AddLayer(ILayer Layer);
    }

    /// <summary>
    /// Feature layer.
    /// </summary>
    public class FeatureLayerClass : IFeatureLayer
    {
        private IFeatureClass m_FeatureClass = null;

        /// <summary>
        /// The layer's feature class (null until set).
        /// </summary>
        public IFeatureClass FeatureClass
        {
            get { return m_FeatureClass; }
            set { m_FeatureClass = value; }
        }
    }

    /// <summary>
    /// Map.
    /// </summary>
    public class MapClass : IMap
    {
        private readonly List<ILayer> m_Layers = new List<ILayer>();

        /// <summary>
        /// Number of layers in the map.
        /// </summary>
        public int LayerCount
        {
            get { return m_Layers.Count; }
        }

        /// <summary>
        /// The layer at the given index (0 is the first one added).
        /// </summary>
        public ILayer get_Layer(int Index)
        {
            return m_Layers[Index];
        }

        /// <summary>
        /// Adds a layer at the end of the map.
        /// </summary>
        public void AddLayer(ILayer Layer)
        {
            m_Layers.Add(Layer);
        }
    }
}
