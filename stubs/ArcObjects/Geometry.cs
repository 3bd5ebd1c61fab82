// Stand-in for ESRI ArcObjects (ESRI.ArcGIS.Geometry): points and single-part polylines, computed in the
// plane (Z is carried along and interpolated, never used for lengths or distances).
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geometry
{
    #region 接口

    /// <summary>
    /// How a curve may be extended past its ends.
    /// </summary>
    public enum esriSegmentExtension
    {
        /// <summary>Not extended: positions stop at the ends of the curve.</summary>
        esriNoExtension,
        /// <summary>Extended before its From point along the tangent of the first segment.</summary>
        esriExtendTangentAtFrom,
        /// <summary>Extended past its To point along the tangent of the last segment.</summary>
        esriExtendTangentAtTo
    }

    /// <summary>
    /// A geometry.
    /// </summary>
    public interface IGeometry
    {
        /// <summary>
        /// True while the geometry has no coordinates.
        /// </summary>
        bool IsEmpty { get; }
    }

    /// <summary>
    /// A point.
    /// </summary>
    public interface IPoint : IGeometry
    {
        /// <summary>X coordinate.</summary>
        double X { get; }

        /// <summary>Y coordinate.</summary>
        double Y { get; }

        /// <summary>Z value (0 until set).</summary>
        double Z { get; set; }

        /// <summary>
        /// Sets X and Y; the point is no longer empty.
        /// </summary>
        void PutCoords(double X, double Y);
    }

    /// <summary>
    /// A curve: a path of straight segments through its points.
    /// </summary>
    public interface ICurve : IGeometry
    {
        /// <summary>Planar length.</summary>
        double Length { get; }

        /// <summary>
        /// A copy of the first point; setting it on an empty curve makes a zero-length segment at the point.
        /// </summary>
        IPoint FromPoint { get; set; }

        /// <summary>
        /// A copy of the last point; setting it on an empty curve makes a zero-length segment at the point.
        /// </summary>
        IPoint ToPoint { get; set; }

        /// <summary>
        /// Puts into <paramref name="outPoint"/> the point at the given distance along the curve (or ratio of
        /// its length). Distances before the start or past the end follow the tangent of the first or last
        /// segment when <paramref name="extension"/> allows it, and stop at the end otherwise.
        /// </summary>
        void QueryPoint(esriSegmentExtension extension, double distanceAlongCurve, bool asRatio, IPoint outPoint);

        /// <summary>
        /// Finds the point of the curve nearest to <paramref name="inPoint"/> (the curve extended as
        /// <paramref name="extension"/> allows) and reports it in <paramref name="outPoint"/> (may be null), its
        /// distance along the curve from the start (or ratio of the length), its distance from
        /// <paramref name="inPoint"/>, and whether <paramref name="inPoint"/> lies right of the direction of travel.
        /// </summary>
        void QueryPointAndDistance(esriSegmentExtension extension, IPoint inPoint, bool asRatio, IPoint outPoint,
            ref double distanceAlongCurve, ref double distanceFromCurve, ref bool bRightSide);
    }

    /// <summary>
    /// A polyline.
    /// </summary>
    public interface IPolyline : ICurve
    {
        /// <summary>
        /// Adds a vertex at the point of the line nearest to <paramref name="splitPoint"/>. When that point is
        /// already a vertex (within 1e-6), nothing is added and <paramref name="splitHappened"/> is false.
        /// <paramref name="newSegmentIndex"/> is the index of the vertex at the split point, which is also the
        /// index of the segment that starts there. The point is always projected onto the line and no new part
        /// is made (the code passes projectOnto = true, createPart = false); <paramref name="newPartIndex"/> is 0.
        /// </summary>
        void SplitAtPoint(IPoint splitPoint, bool projectOnto, bool createPart,
            out bool splitHappened, out int newPartIndex, out int newSegmentIndex);

        /// <summary>
        /// As <see cref="SplitAtPoint"/>, at the given distance along the line (or ratio of its length),
        /// limited to the line's ends.
        /// </summary>
        void SplitAtDistance(double distance, bool asRatio, bool createPart,
            out bool splitHappened, out int newPartIndex, out int newSegmentIndex);
    }

    /// <summary>
    /// The points of a geometry.
    /// </summary>
    public interface IPointCollection
    {
        /// <summary>Number of points.</summary>
        int PointCount { get; }

        /// <summary>A copy of the point at the given index.</summary>
        IPoint get_Point(int i);

        /// <summary>
        /// Adds a copy of the point: before the index in <paramref name="before"/>, else after the index in
        /// <paramref name="after"/>, else (both Missing) at the end.
        /// </summary>
        void AddPoint(IPoint inPoint, ref object before, ref object after);
    }

    /// <summary>
    /// Spatial relations between geometries.
    /// </summary>
    public interface IRelationalOperator
    {
        /// <summary>True when the geometries share no point (neither cross nor touch).</summary>
        bool Disjoint(IGeometry other);
    }

    /// <summary>
    /// Distances between geometries.
    /// </summary>
    public interface IProximityOperator
    {
        /// <summary>The smallest planar distance between the geometries (0 when they meet).</summary>
        double ReturnDistance(IGeometry other);
    }

    /// <summary>
    /// Whether a geometry keeps Z values.
    /// </summary>
    public interface IZAware
    {
        /// <summary>True when the geometry's Z values are meaningful.</summary>
        bool ZAware { get; set; }
    }

    #endregion

    /// <summary>
    /// Point.
    /// </summary>
    [Serializable]
    public class PointClass : IPoint, IClone
    {
        private double m_X = 0;
        private double m_Y = 0;
        private double m_Z = 0;
        private bool m_IsEmpty = true;

        /// <summary>Creates an empty point.</summary>
        public PointClass()
        {
        }

        /// <summary>A copy of the given point.</summary>
        internal static PointClass CopyOf(IPoint Point)
        {
            PointClass pCopy = new PointClass();
            pCopy.m_X = Point.X;
            pCopy.m_Y = Point.Y;
            pCopy.m_Z = Point.Z;
            pCopy.m_IsEmpty = Point.IsEmpty;
            return pCopy;
        }

        /// <summary>True until coordinates are set.</summary>
        public bool IsEmpty { get { return m_IsEmpty; } }

        /// <summary>X coordinate.</summary>
        public double X { get { return m_X; } }

        /// <summary>Y coordinate.</summary>
        public double Y { get { return m_Y; } }

        /// <summary>Z value (0 until set).</summary>
        public double Z
        {
            get { return m_Z; }
            set { m_Z = value; }
        }

        /// <summary>Sets X and Y; the point is no longer empty.</summary>
        public void PutCoords(double X, double Y)
        {
            m_X = X;
            m_Y = Y;
            m_IsEmpty = false;
        }

        /// <summary>A copy of the point.</summary>
        public IClone Clone()
        {
            return CopyOf(this);
        }
    }

    /// <summary>
    /// Polyline with one part: its points joined by straight segments.
    /// </summary>
    [Serializable]
    public class PolylineClass : IPolyline, IPointCollection, IRelationalOperator, IProximityOperator, IZAware, IClone
    {
        /// <summary>Distance under which a position counts as an existing vertex.</summary>
        private const double m_Tolerance = 1e-6;

        private readonly List<PointClass> m_Points = new List<PointClass>();
        private bool m_ZAware = false;

        /// <summary>Creates an empty polyline.</summary>
        public PolylineClass()
        {
        }

        #region IGeometry, ICurve

        /// <summary>True while the polyline has no points.</summary>
        public bool IsEmpty { get { return m_Points.Count == 0; } }

        /// <summary>Planar length.</summary>
        public double Length
        {
            get
            {
                double dLength = 0;
                for (int i = 0; i + 1 < m_Points.Count; i++) dLength += SegmentLength(i);
                return dLength;
            }
        }

        /// <summary>
        /// A copy of the first point; setting it on an empty polyline makes a zero-length segment at the point.
        /// </summary>
        public IPoint FromPoint
        {
            get { return m_Points.Count == 0 ? new PointClass() : PointClass.CopyOf(m_Points[0]); }
            set { SetEnd(0, value); }
        }

        /// <summary>
        /// A copy of the last point; setting it on an empty polyline makes a zero-length segment at the point.
        /// </summary>
        public IPoint ToPoint
        {
            get { return m_Points.Count == 0 ? new PointClass() : PointClass.CopyOf(m_Points[m_Points.Count - 1]); }
            set { SetEnd(m_Points.Count - 1, value); }
        }

        /// <inheritdoc/>
        public void QueryPoint(esriSegmentExtension extension, double distanceAlongCurve, bool asRatio, IPoint outPoint)
        {
            double dLength = Length;
            double dDistance = asRatio ? distanceAlongCurve * dLength : distanceAlongCurve;
            if (dDistance < 0 && extension != esriSegmentExtension.esriExtendTangentAtFrom) dDistance = 0;
            if (dDistance > dLength && extension != esriSegmentExtension.esriExtendTangentAtTo) dDistance = dLength;
            int nSegment;
            double dRatio;
            LocateDistance(dDistance, out nSegment, out dRatio);
            PointClass pPoint = PointOnSegment(nSegment, dRatio);
            outPoint.PutCoords(pPoint.X, pPoint.Y);
            outPoint.Z = pPoint.Z;
        }

        /// <inheritdoc/>
        public void QueryPointAndDistance(esriSegmentExtension extension, IPoint inPoint, bool asRatio, IPoint outPoint,
            ref double distanceAlongCurve, ref double distanceFromCurve, ref bool bRightSide)
        {
            int nSegment;
            double dRatio;
            distanceFromCurve = LocateNearest(inPoint.X, inPoint.Y, extension, out nSegment, out dRatio);
            double dAlong = dRatio * SegmentLength(nSegment);
            for (int i = 0; i < nSegment; i++) dAlong += SegmentLength(i);
            distanceAlongCurve = asRatio ? dAlong / Length : dAlong;
            PointClass a = m_Points[nSegment], b = m_Points[nSegment + 1];
            bRightSide = Cross(a.X, a.Y, b.X, b.Y, inPoint.X, inPoint.Y) < 0;
            if (outPoint != null)
            {
                PointClass pPoint = PointOnSegment(nSegment, dRatio);
                outPoint.PutCoords(pPoint.X, pPoint.Y);
                outPoint.Z = pPoint.Z;
            }
        }

        #endregion

        #region IPolyline

        /// <inheritdoc/>
        public void SplitAtPoint(IPoint splitPoint, bool projectOnto, bool createPart,
            out bool splitHappened, out int newPartIndex, out int newSegmentIndex)
        {
            int nSegment;
            double dRatio;
            LocateNearest(splitPoint.X, splitPoint.Y, esriSegmentExtension.esriNoExtension, out nSegment, out dRatio);
            Split(nSegment, dRatio, out splitHappened, out newPartIndex, out newSegmentIndex);
        }

        /// <inheritdoc/>
        public void SplitAtDistance(double distance, bool asRatio, bool createPart,
            out bool splitHappened, out int newPartIndex, out int newSegmentIndex)
        {
            double dLength = Length;
            double dDistance = Math.Max(0, Math.Min(dLength, asRatio ? distance * dLength : distance));
            int nSegment;
            double dRatio;
            LocateDistance(dDistance, out nSegment, out dRatio);
            Split(nSegment, dRatio, out splitHappened, out newPartIndex, out newSegmentIndex);
        }

        #endregion

        #region IPointCollection

        /// <summary>Number of points.</summary>
        public int PointCount { get { return m_Points.Count; } }

        /// <summary>A copy of the point at the given index.</summary>
        public IPoint get_Point(int i)
        {
            return PointClass.CopyOf(m_Points[i]);
        }

        /// <inheritdoc/>
        public void AddPoint(IPoint inPoint, ref object before, ref object after)
        {
            PointClass pPoint = PointClass.CopyOf(inPoint);
            if (before is int)
                m_Points.Insert((int)before, pPoint);
            else if (after is int)
                m_Points.Insert((int)after + 1, pPoint);
            else
                m_Points.Add(pPoint);
        }

        #endregion

        #region IRelationalOperator, IProximityOperator, IZAware, IClone

        /// <summary>True when the geometries share no point (neither cross nor touch, within 1e-6).</summary>
        public bool Disjoint(IGeometry other)
        {
            return ReturnDistance(other) > m_Tolerance;
        }

        /// <summary>
        /// The smallest planar distance between this line and a point or polyline (0 when they cross).
        /// </summary>
        public double ReturnDistance(IGeometry other)
        {
            List<PointClass> pOther = other is PolylineClass
                ? ((PolylineClass)other).m_Points
                : new List<PointClass> { PointClass.CopyOf((IPoint)other) };
            double dMin = double.MaxValue;
            for (int i = 0; i < Math.Max(1, m_Points.Count - 1); i++)
            {
                PointClass a = m_Points[i], b = m_Points[Math.Min(i + 1, m_Points.Count - 1)];
                for (int j = 0; j < Math.Max(1, pOther.Count - 1); j++)
                {
                    PointClass c = pOther[j], d = pOther[Math.Min(j + 1, pOther.Count - 1)];
                    dMin = Math.Min(dMin, SegmentDistance(a, b, c, d));
                }
            }
            return dMin;
        }

        /// <summary>True when the polyline's Z values are meaningful.</summary>
        public bool ZAware
        {
            get { return m_ZAware; }
            set { m_ZAware = value; }
        }

        /// <summary>A copy of the polyline.</summary>
        public IClone Clone()
        {
            PolylineClass pCopy = new PolylineClass();
            foreach (PointClass pPoint in m_Points) pCopy.m_Points.Add(PointClass.CopyOf(pPoint));
            pCopy.m_ZAware = m_ZAware;
            return pCopy;
        }

        #endregion

        #region 计算

        /// <summary>
        /// Replaces the end point at the given index; on an empty polyline, puts the point at both ends.
        /// </summary>
        private void SetEnd(int Index, IPoint Point)
        {
            if (m_Points.Count == 0)
            {
                m_Points.Add(PointClass.CopyOf(Point));
                m_Points.Add(PointClass.CopyOf(Point));
            }
            else
            {
                m_Points[Math.Max(Index, 0)] = PointClass.CopyOf(Point);
            }
        }

        private double SegmentLength(int Segment)
        {
            PointClass a = m_Points[Segment], b = m_Points[Segment + 1];
            return Math.Sqrt((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y));
        }

        /// <summary>
        /// The point at the given ratio of a segment (below 0 or above 1: on the segment's extension).
        /// </summary>
        private PointClass PointOnSegment(int Segment, double Ratio)
        {
            PointClass a = m_Points[Segment], b = m_Points[Segment + 1];
            PointClass pPoint = new PointClass();
            pPoint.PutCoords(a.X + (b.X - a.X) * Ratio, a.Y + (b.Y - a.Y) * Ratio);
            pPoint.Z = a.Z + (b.Z - a.Z) * Ratio;
            return pPoint;
        }

        /// <summary>
        /// Segment and ratio on it at a distance along the line; a distance before the start or past the end
        /// gives a ratio below 0 on the first or above 1 on the last segment.
        /// </summary>
        private void LocateDistance(double Distance, out int Segment, out double Ratio)
        {
            int nLast = m_Points.Count - 2;
            double dStart = 0;
            for (Segment = 0; Segment < nLast; Segment++)
            {
                if (Distance <= dStart + SegmentLength(Segment)) break;
                dStart += SegmentLength(Segment);
            }
            double dSegmentLength = SegmentLength(Segment);
            Ratio = dSegmentLength > 0 ? (Distance - dStart) / dSegmentLength : 0;
        }

        /// <summary>
        /// Segment and ratio on it of the line's point nearest to (X, Y); returns the distance to it.
        /// </summary>
        private double LocateNearest(double X, double Y, esriSegmentExtension Extension, out int Segment, out double Ratio)
        {
            int nLast = m_Points.Count - 2;
            double dBest = double.MaxValue;
            Segment = 0;
            Ratio = 0;
            for (int i = 0; i <= nLast; i++)
            {
                PointClass a = m_Points[i], b = m_Points[i + 1];
                double dx = b.X - a.X, dy = b.Y - a.Y;
                double dSquare = dx * dx + dy * dy;
                double t = dSquare > 0 ? ((X - a.X) * dx + (Y - a.Y) * dy) / dSquare : 0;
                if (t < 0 && !(i == 0 && Extension == esriSegmentExtension.esriExtendTangentAtFrom)) t = 0;
                if (t > 1 && !(i == nLast && Extension == esriSegmentExtension.esriExtendTangentAtTo)) t = 1;
                double dDistance = Distance(X, Y, a.X + dx * t, a.Y + dy * t);
                if (dDistance < dBest)
                {
                    dBest = dDistance;
                    Segment = i;
                    Ratio = t;
                }
            }
            return dBest;
        }

        /// <summary>
        /// Adds a vertex at the ratio of the segment unless a vertex is already there (within the tolerance).
        /// </summary>
        private void Split(int Segment, double Ratio, out bool splitHappened, out int newPartIndex, out int newSegmentIndex)
        {
            double dSegmentLength = SegmentLength(Segment);
            newPartIndex = 0;
            splitHappened = false;
            if (Ratio * dSegmentLength <= m_Tolerance)
            {
                newSegmentIndex = Segment;
            }
            else if ((1 - Ratio) * dSegmentLength <= m_Tolerance)
            {
                newSegmentIndex = Segment + 1;
            }
            else
            {
                m_Points.Insert(Segment + 1, PointOnSegment(Segment, Ratio));
                newSegmentIndex = Segment + 1;
                splitHappened = true;
            }
        }

        private static double Distance(double X1, double Y1, double X2, double Y2)
        {
            return Math.Sqrt((X2 - X1) * (X2 - X1) + (Y2 - Y1) * (Y2 - Y1));
        }

        /// <summary>
        /// Cross product of (b - a) and (p - a): positive when p is left of a→b, negative when right.
        /// </summary>
        private static double Cross(double ax, double ay, double bx, double by, double px, double py)
        {
            return (bx - ax) * (py - ay) - (by - ay) * (px - ax);
        }

        private static double PointSegmentDistance(PointClass p, PointClass a, PointClass b)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y;
            double dSquare = dx * dx + dy * dy;
            double t = dSquare > 0 ? Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / dSquare)) : 0;
            return Distance(p.X, p.Y, a.X + dx * t, a.Y + dy * t);
        }

        /// <summary>
        /// Distance between segments a-b and c-d: 0 when they cross, else the least end-to-segment distance.
        /// </summary>
        private static double SegmentDistance(PointClass a, PointClass b, PointClass c, PointClass d)
        {
            double o1 = Cross(a.X, a.Y, b.X, b.Y, c.X, c.Y), o2 = Cross(a.X, a.Y, b.X, b.Y, d.X, d.Y);
            double o3 = Cross(c.X, c.Y, d.X, d.Y, a.X, a.Y), o4 = Cross(c.X, c.Y, d.X, d.Y, b.X, b.Y);
            if (o1 * o2 < 0 && o3 * o4 < 0) return 0;
            return Math.Min(Math.Min(PointSegmentDistance(a, c, d), PointSegmentDistance(b, c, d)),
                Math.Min(PointSegmentDistance(c, a, b), PointSegmentDistance(d, a, b)));
        }

        #endregion
    }
}
