// Stand-in for ESRI ArcObjects (ESRI.ArcGIS.Geodatabase): feature classes kept in memory, with named
// fields, features found by OID or by a where clause of the form FIELD=value.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    #region 接口

    /// <summary>
    /// A query: the features whose attributes satisfy the where clause.
    /// </summary>
    public interface IQueryFilter
    {
        /// <summary>
        /// The condition, <c>FIELD=value</c> (a number or a quoted string); empty selects every feature.
        /// </summary>
        string WhereClause { get; set; }
    }

    /// <summary>
    /// The fields of a feature class.
    /// </summary>
    public interface IFields
    {
        /// <summary>
        /// Index of the field with the given name (compared without regard to case), or -1 when absent.
        /// </summary>
        int FindField(string Name);
    }

    /// <summary>
    /// A feature: an OID, attribute values and a shape.
    /// </summary>
    public interface IFeature
    {
        /// <summary>
        /// The feature's object id (also the value of field 0, OBJECTID).
        /// </summary>
        int OID { get; }

        /// <summary>
        /// The fields of the feature's class.
        /// </summary>
        IFields Fields { get; }

        /// <summary>
        /// The value of the field at the given index; DBNull when it was never set.
        /// </summary>
        object get_Value(int Index);

        /// <summary>
        /// Sets the value of the field at the given index (an index of -1 throws).
        /// </summary>
        void set_Value(int Index, object Value);

        /// <summary>
        /// The feature's geometry.
        /// </summary>
        IGeometry Shape { get; set; }

        /// <summary>
        /// A copy of the feature's geometry, which can be changed without changing the feature.
        /// </summary>
        IGeometry ShapeCopy { get; }
    }

    /// <summary>
    /// Walks the features found by a search.
    /// </summary>
    public interface IFeatureCursor
    {
        /// <summary>
        /// The next feature, or null after the last one.
        /// </summary>
        IFeature NextFeature();
    }

    /// <summary>
    /// A feature class: features with the same fields.
    /// </summary>
    public interface IFeatureClass
    {
        /// <summary>
        /// The feature with the given OID; throws a COMException when there is none.
        /// </summary>
        IFeature GetFeature(int ID);

        /// <summary>
        /// Adds a new feature, with the next OID, no values and no shape.
        /// </summary>
        IFeature CreateFeature();

        /// <summary>
        /// The features whose field equals the value of a <c>FIELD=value</c> where clause (a number, or a string
        /// in single quotes), in OID order. A null filter or an empty where clause selects every feature; an
        /// unknown field or another form of clause throws.
        /// </summary>
        IFeatureCursor Search(IQueryFilter filter, bool Recycling);
    }

    /// <summary>
    /// A named dataset.
    /// </summary>
    public interface IDataset
    {
        /// <summary>
        /// The dataset's name.
        /// </summary>
        string BrowseName { get; }
    }

    #endregion

    /// <summary>
    /// Query filter.
    /// </summary>
    public class QueryFilterClass : IQueryFilter
    {
        private string m_WhereClause = "";

        /// <summary>
        /// The condition, <c>FIELD=value</c> (a number or a quoted string); empty selects every feature.
        /// </summary>
        public string WhereClause
        {
            get { return m_WhereClause; }
            set { m_WhereClause = value; }
        }
    }

    /// <summary>
    /// A feature class kept in memory. Field 0 is OBJECTID, followed by the fields named in the constructor.
    /// </summary>
    public class FeatureClass : IFeatureClass, IDataset
    {
        private readonly string m_Name;
        private readonly FieldsClass m_Fields;
        private readonly List<IFeature> m_Features = new List<IFeature>();
        private int m_NextOID = 1;

        /// <summary>
        /// Creates an empty feature class.
        /// </summary>
        /// <param name="Name">the class name (BrowseName)</param>
        /// <param name="FieldNames">the attribute fields, after OBJECTID</param>
        public FeatureClass(string Name, params string[] FieldNames)
        {
            m_Name = Name;
            string[] names = new string[FieldNames.Length + 1];
            names[0] = "OBJECTID";
            FieldNames.CopyTo(names, 1);
            m_Fields = new FieldsClass(names);
        }

        /// <summary>
        /// The class name.
        /// </summary>
        public string BrowseName
        {
            get { return m_Name; }
        }

        /// <summary>
        /// The feature with the given OID; throws a COMException when there is none.
        /// </summary>
        public IFeature GetFeature(int ID)
        {
            foreach (IFeature pFeature in m_Features)
            {
                if (pFeature.OID == ID) return pFeature;
            }
            throw new COMException("Feature class " + m_Name + " has no feature with OID " + ID + ".");
        }

        /// <summary>
        /// Adds a new feature, with the next OID, no values and no shape.
        /// </summary>
        public IFeature CreateFeature()
        {
            IFeature pFeature = new FeatureClassFeature(m_Fields, m_NextOID++);
            m_Features.Add(pFeature);
            return pFeature;
        }

        /// <inheritdoc/>
        public IFeatureCursor Search(IQueryFilter filter, bool Recycling)
        {
            string strWhere = filter == null ? null : filter.WhereClause;
            if (string.IsNullOrWhiteSpace(strWhere))
                return new FeatureCursor(new List<IFeature>(m_Features));

            int nEqual = strWhere.IndexOf('=');
            int nFieldIndex = nEqual < 0 ? -1 : m_Fields.FindField(strWhere.Substring(0, nEqual).Trim());
            if (nFieldIndex < 0)
                throw new COMException("Unsupported where clause: " + strWhere);
            string strValue = strWhere.Substring(nEqual + 1).Trim();
            bool bIsText = strValue.Length >= 2 && strValue[0] == '\'' && strValue[strValue.Length - 1] == '\'';
            string strText = bIsText ? strValue.Substring(1, strValue.Length - 2).Replace("''", "'") : null;
            double dNumber = bIsText ? 0 : double.Parse(strValue, CultureInfo.InvariantCulture);

            List<IFeature> pFound = new List<IFeature>();
            foreach (IFeature pFeature in m_Features)
            {
                object pValue = pFeature.get_Value(nFieldIndex);
                if (pValue is DBNull) continue;
                if (bIsText ? pValue.ToString() == strText : Convert.ToDouble(pValue, CultureInfo.InvariantCulture) == dNumber)
                    pFound.Add(pFeature);
            }
            return new FeatureCursor(pFound);
        }
    }

    /// <summary>
    /// Field names of a feature class.
    /// </summary>
    internal class FieldsClass : IFields
    {
        private readonly string[] m_Names;

        internal FieldsClass(string[] Names)
        {
            m_Names = Names;
        }

        internal int FieldCount
        {
            get { return m_Names.Length; }
        }

        public int FindField(string Name)
        {
            for (int i = 0; i < m_Names.Length; i++)
            {
                if (string.Equals(m_Names[i], Name, StringComparison.OrdinalIgnoreCase)) return i;
            }
            return -1;
        }
    }

    /// <summary>
    /// A feature of an in-memory feature class.
    /// </summary>
    internal class FeatureClassFeature : IFeature
    {
        private readonly FieldsClass m_Fields;
        private readonly object[] m_Values;
        private IGeometry m_Shape = null;

        internal FeatureClassFeature(FieldsClass Fields, int OID)
        {
            m_Fields = Fields;
            m_Values = new object[Fields.FieldCount];
            m_Values[0] = OID;
        }

        public int OID
        {
            get { return (int)m_Values[0]; }
        }

        public IFields Fields
        {
            get { return m_Fields; }
        }

        public object get_Value(int Index)
        {
            return m_Values[Index] ?? DBNull.Value;
        }

        public void set_Value(int Index, object Value)
        {
            m_Values[Index] = Value;
        }

        public IGeometry Shape
        {
            get { return m_Shape; }
            set { m_Shape = value; }
        }

        public IGeometry ShapeCopy
        {
            get { return m_Shape == null ? null : (IGeometry)((IClone)m_Shape).Clone(); }
        }
    }

    /// <summary>
    /// Cursor over a list of found features.
    /// </summary>
    internal class FeatureCursor : IFeatureCursor
    {
        private readonly List<IFeature> m_Features;
        private int m_Next = 0;

        internal FeatureCursor(List<IFeature> Features)
        {
            m_Features = Features;
        }

        public IFeature NextFeature()
        {
            return m_Next < m_Features.Count ? m_Features[m_Next++] : null;
        }
    }
}
