/*
 * Recognizes section outlines by comparing them with a reference compound profile that a subclass
 * sets up in Initialize, and turns a recognized profile into a REXSectionParamDescription.
 * Matching works on edge directions: each outline and hole becomes a list of unit vectors between
 * consecutive points, and every cyclic start is tried against the reference until all directions
 * agree within tolerance. On success the outline is rotated to start at the matched vertex and
 * mapped into the frame built from that start direction; on failure the caller's profile is
 * restored from a copy. The static helpers normalize, reorder, transform and measure point loops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using REX.ContentGenerator.Families;
using REX.Common.Geometry;

namespace SectionProfileMatching
{
    abstract class SectionProfileMatcherBase
    {
        protected REXCompoundSectionProfile ReferenceProfile;

        /// <summary>
        /// Initialize runs from the base constructor, before any derived constructor body, so it
        /// can rely only on derived field initializers and what it sets itself.
        /// </summary>
        public SectionProfileMatcherBase()
        {
            Initialize();
        }

        protected abstract void Initialize();

        protected abstract bool TryBuildDimensions(REXCompoundSectionProfile group, REXSectionParamDimensions dimensions);

        protected abstract ESectionType GetSectionType();

        public virtual bool CanApply()
        {
            return true;
        }

        /// <summary>
        /// Returns null when TryBuildDimensions rejects the profile; a single profile is never
        /// tapered.
        /// </summary>
        public virtual REXSectionParamDescription DescribeSection(REXCompoundSectionProfile group, TransformREXxyz plane)
        {
            REXSectionParamDescription result = new REXSectionParamDescription();
            if(TryBuildDimensions(group, result.Dimensions))
            {
                result.SectionType = GetSectionType();
                result.Tapered = false;
                double rot = REXGeometry.AngleBetweenX(new REXxyz(), plane.BasisX);
                result.Angle = rot;
                return result;
            }
            return null;
        }

        public virtual REXSectionParamDescription DescribeSection(REXCompoundSectionProfile start, REXCompoundSectionProfile end, TransformREXxyz plane)
        {
            REXSectionParamDescription result = new REXSectionParamDescription();
            if (TryBuildDimensions(start, result.Dimensions) && TryBuildDimensions(end, result.DimensionsEnd))
            {
                result.SectionType = GetSectionType();
                // Both ends are measured, and Tapered is set only when their dimensions compare
                // unequal.
                if (result.Dimensions.CompareTo(result.DimensionsEnd) == 0)
                {
                    result.Tapered = false;
                }
                else
                {
                    result.Tapered = true;
                }
                double rot = REXGeometry.AngleBetweenX(new REXxyz(), plane.BasisX);
                result.Angle = rot;
                return result;
            }
            return null;
        }

        /// <summary>
        /// Requires the same number of profiles as the reference; an empty group against an empty
        /// reference still returns false because the loop never marks it valid. References are not
        /// consumed, so two group profiles may match the same reference profile.
        /// </summary>
        public virtual bool MatchProfiles(ref REXCompoundSectionProfile group, bool enableTransform, out TransformREXxyz transform)
        {
            transform = null;
            if (group.Profiles.Count != ReferenceProfile.Profiles.Count)
            {
                return false;
            }
            REXCompoundSectionProfile backup = new REXCompoundSectionProfile(group);
            bool isvalid = false;

            for (int i = 0; i < group.Profiles.Count; i++)
            {
                // Once the first profile fixes the frame, later profiles are mapped into it here
                // when enableTransform is set, and are then compared without a further local
                // mapping.
                if (transform != null)
                {
                    //трансформация нового контура
                    if (enableTransform)
                        TransformProfile(group.Profiles[i], transform);
                }
                bool isfound = false;
                foreach (REXSectionProfile profCmp in ReferenceProfile.Profiles)
                {
                    REXSectionProfile profSource = group.Profiles[i];
                    TransformREXxyz trf = null;
                    isfound = MatchProfile(ref profSource, profCmp, transform != null ? false : enableTransform, out trf);
                    // Only a matching outline fixes the transform.
                    if (transform == null && isfound)
                    {
                        transform = trf;
                    }
                    // Writing back is harmless on a failed match because MatchProfile has already
                    // restored profSource from its own copy.
                    group.Profiles[i] = profSource;
                    if (isfound)
                    {
                        break;
                    }
                }
                if (!isfound)
                {
                    isvalid = false;
                    break;
                }
                else
                {
                    isvalid = true;
                    continue;
                }
            }

            if (!isvalid)
            {
                // Undoes the rotations and transforms that earlier iterations applied in place.
                group = backup;
            }
            return isvalid;
        }

        protected virtual bool MatchProfile(ref REXSectionProfile source, REXSectionProfile comparer, bool enableTransform, out TransformREXxyz transform)
        {
            bool isvalid = false;
            REXSectionProfile backup = new REXSectionProfile(source);
            transform = null;
            //проверка на количество точек
            if (source.Shape.Points.Count == comparer.Shape.Points.Count && source.Holes.Count == comparer.Holes.Count)
            {
                // The outline must match first; its start index and frame then reorder it and
                // transform the whole profile, holes included. comparer.Shape is used as stored,
                // while the source is converted to edge directions.
                int startIndex = -1;
                REXSectionShape shape1 = ComputeEdgeDirections(source.Shape);
                bool matched = IsValidComparedSectionShape(shape1, comparer.Shape, enableTransform, out transform, out startIndex);
                if (matched)
                {
                    RotateShapeStart(source.Shape, startIndex);
                    TransformProfile(source, transform);
                    isvalid = true;
                    // Each hole needs some reference hole with the same point count and directions
                    // in the frame already applied; matched holes are rotated to their start but
                    // not transformed again.
                    foreach (REXSectionShape holeSource in source.Holes)
                    {
                        REXSectionShape shape2 = ComputeEdgeDirections(holeSource);
                        bool isFoundHole = false;
                        foreach (REXSectionShape holeComp in comparer.Holes)
                        {
                            if (holeComp.Points.Count == holeSource.Points.Count)
                            {
                                TransformREXxyz trf = null;
                                matched = IsValidComparedSectionShape(shape2, holeComp, false, out trf, out startIndex);
                                if (matched)
                                {
                                    RotateShapeStart(holeSource, startIndex);
                                    isFoundHole = true;
                                    break;
                                }
                            }
                        }
                        if (!isFoundHole)
                        {
                            isvalid = false;
                            break;
                        }
                    }
                }
            }
            if (!isvalid)
            {
                source = backup;
            }
            return isvalid;
        }

        /// <summary>
        /// Tries each source index i as the start, checking comparer position k against source
        /// index (i + k) mod n: with n = 4 and i = 1, source 1, 2, 3, 0 is compared with comparer
        /// 0, 1, 2, 3. Needs more than two points; callers ensure the counts agree. The frame's X
        /// axis is the start direction and its Y axis is that rotated a quarter turn anticlockwise.
        /// </summary>
        private bool IsValidComparedSectionShape(REXSectionShape source, REXSectionShape comparer, bool enableTransform, out TransformREXxyz transform, out int sIndex)
        {
            transform = null;
            sIndex = -1;
            if (source.Points.Count > 2)
            {
                bool isvalid = true;
                for (int i = 0; i < source.Points.Count; i++)
                {
                    isvalid = true;
                    transform = new TransformREXxyz();
                    transform.BasisX = new REXxyz(source.Points[i].x, source.Points[i].y);
                    transform.BasisY = REXGeometry.RotateXYAntiClockwise(transform.BasisX, Math.PI / 2);
                    for (int j = i; j < source.Points.Count + i; j++)
                    {
                        int jj = j >= source.Points.Count ? j - source.Points.Count : j;
                        //опорная точка
                        REXxyz pt = enableTransform ? REXGeometry.TransformVector2Local(source.Points[jj], transform) : source.Points[jj];
                        pt.z = 0;
                        REXxyz comppt = comparer.Points[j - i];
                        if (!REXGeometry.PointsAreAlmostEqual(pt, comppt))
                        {
                            isvalid = false;
                            break;
                        }
                    }
                    if (isvalid)
                    {
                        sIndex = i;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Direction i runs from point i to point i + 1, the last wrapping to the first: the square
        /// (0,0), (1,0), (1,1), (0,1) gives (1,0), (0,1), (-1,0), (0,-1). Edge lengths are dropped,
        /// so a 2-by-1 and a 3-by-1 rectangle give the same list.
        /// </summary>
        public static REXSectionShape ComputeEdgeDirections(REXSectionShape shape)
        {
            REXSectionShape newshape = new REXSectionShape();
            for (int i = 0; i < shape.Points.Count; i++)
            {
                int p1 = i == shape.Points.Count - 1 ? 0 : i + 1;
                REXxyz pnt = shape.Points[p1] - shape.Points[i];
                pnt = pnt.GetUnitVector();
                newshape.Points.Add(pnt);
            }
            return newshape;
        }

        /// <summary>
        /// Cyclic shift that moves startIndex to the front: [a, b, c, d] with 2 gives [c, d, a, b].
        /// Zero, or the -1 of a failed match, leaves the shape unchanged.
        /// </summary>
        public static void RotateShapeStart(REXSectionShape shape, int startIndex)
        {
            if (startIndex > 0)
            {
                List<REXxyz> newList = new List<REXxyz>();
                newList.AddRange(shape.Points.GetRange(startIndex, shape.Points.Count - startIndex));
                newList.AddRange(shape.Points.GetRange(0, startIndex));
                shape.Points = newList;
            }
        }

        public static void TransformShape(REXSectionShape shape, TransformREXxyz transform)
        {
            shape.Points = new List<REXxyz>(REXGeometry.TransformManyPt2Local(shape.Points, transform));
        }

        public static void TransformProfile(REXSectionProfile profile, TransformREXxyz transform)
        {
            TransformShape(profile.Shape, transform);
            foreach (REXSectionShape hole in profile.Holes)
            {
                TransformShape(hole, transform);
            }
        }

        public static void TransformGroupProfileLocal(REXCompoundSectionProfile group, TransformREXxyz transform)
        {
            foreach (REXSectionProfile prof in group.Profiles)
            {
                TransformProfile(prof, transform);
            }
        }

        /// <summary>
        /// Needs more than three points. When IsPointOnLine reports pnt1, pnt3 and pnt2 in line,
        /// pnt2 is replaced by pnt3 while pnt1 stays as anchor, so a collinear run collapses to its
        /// ends: in (0,0), (1,0), (2,0), (2,2), (0,2) the point (1,0) is dropped at i = 2.
        /// </summary>
        public static void RemoveNoCornerPoints(REXSectionShape shape)
        {
            if (shape.Points.Count > 3)
            {
                List<REXxyz> newList = new List<REXxyz>();
                //первые две точки
                REXxyz pnt1 = shape.Points[0];
                REXxyz pnt2 = shape.Points[1];
                newList.Add(pnt1);
                newList.Add(pnt2);
                for (int i = 2; i < shape.Points.Count; i++)
                {
                    REXxyz pnt3 = shape.Points[i];
                    if (REXGeometry.IsPointOnLine(pnt1, pnt3, pnt2))
                    {
                        //если точка 3 лежит на линии 1-2, то исключаем из списка точку 2
                        newList.Remove(pnt2);
                        //добавляем точку 3
                        newList.Add(pnt3);
                        //делаем точку 2 третьей точкой
                        pnt2 = pnt3;
                    }
                    else
                    {
                        newList.Add(pnt3);
                        pnt1 = pnt2;
                        pnt2 = pnt3;
                    }
                }
                //проверка на окончание
                if (REXGeometry.IsPointOnLine(newList[newList.Count - 2], newList[0], newList[newList.Count - 1]))
                {
                    newList.RemoveAt(newList.Count - 1);
                }
                if (REXGeometry.IsPointOnLine(newList[newList.Count - 1], newList[1], newList[0]))
                {
                    newList.RemoveAt(0);
                }
                // The two checks above cover the seam the loop never sees: the last point between
                // its predecessor and the first, then the first between the last and the second.
                shape.Points = newList;
            }
        }

        /// <summary>
        /// Reverses the order when IsClockwiseOrientation reports true, so every shape leaves with
        /// that test false and equally shaped loops give the same direction sequence.
        /// </summary>
        public static void OrientedClockwiseShape(REXSectionShape shape)
        {
            if (REXGeometry.IsClockwiseOrientation(shape.Points))
            {
                shape.Points.Reverse();
            }
        }

        /// <summary>
        /// Picks the smallest y, with ties within IsEqual tolerance going to the smaller x, and
        /// rotates it to the front: (2,0), (0,1), (0,0) becomes (0,0), (2,0), (0,1). An empty shape
        /// is left unchanged.
        /// </summary>
        public static void StartAtLowestPoint(REXSectionShape shape)
        {
            //находим минимальное значение по y
            if (shape.Points.Count > 0)
            {
                REXxyz p1 = shape.Points[0];
                int index = 0;
                for (int i = 1; i < shape.Points.Count; i++)
                {
                    if (REXGeometry.IsEqual(shape.Points[i].y, p1.y))
                    {
                        if (shape.Points[i].x < p1.x)
                        {
                            index = i;
                            p1 = shape.Points[i];
                        }
                    }
                    else if (shape.Points[i].y < p1.y)
                    {
                        index = i;
                        p1 = shape.Points[i];
                    }
                }
                RotateShapeStart(shape, index);
            }
        }

        public static void NormalizeCompoundProfile(REXCompoundSectionProfile group)
        {
            foreach (REXSectionProfile profile in group.Profiles)
            {
                NormalizeProfile(profile);
            }
        }

        /// <summary>
        /// Order matters: collinear points are removed first so the start is a corner, and
        /// orientation is fixed before the start is chosen because reversing afterwards would move
        /// that point to the back.
        /// </summary>
        public static void NormalizeProfile(REXSectionProfile profile)
        {
            //нормализуем контур
            RemoveNoCornerPoints(profile.Shape);
            OrientedClockwiseShape(profile.Shape);
            StartAtLowestPoint(profile.Shape);
            //нормализуем отверстия
            foreach (REXSectionShape hole in profile.Holes)
            {
                RemoveNoCornerPoints(hole);
                OrientedClockwiseShape(hole);
                StartAtLowestPoint(hole);
            }
        }

        /// <summary>
        /// Fits a circle through points 0, n/3 and 2n/3 with integer division (0, 3, 6 for nine
        /// points; 0, 1, 2 for three to five), then requires every point's squared distance from
        /// the centre to equal the squared radius within IsEqual tolerance. When that check fails,
        /// radius and center still hold the fitted values.
        /// </summary>
        public static bool TryGetCircle(List<REXxyz> points, out double radius, out REXxyz center)
        {
            radius = 0;
            center = null;
            if (points.Count > 2)
            {
                int ind2 = points.Count / 3;
                // Если три точки не лежат на линии (и не совпадают)
                if (REXGeometry.CalculateCircle2D(points[0], points[ind2], points[2 * ind2], out center, out radius))
                {
                    foreach (REXxyz pt in points)
                    {
                        //расчет радиуса по координатам
                        double r2 = Math.Pow(pt.x - center.x, 2) + Math.Pow(pt.y - center.y, 2);
                        if (!REXGeometry.IsEqual(radius * radius, r2))
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        public static bool TryGetShapeCircle(REXSectionShape shape, out double radius, out REXxyz center)
        {
            return TryGetCircle(shape.Points, out radius, out center);
        }

        /// <summary>
        /// Includes the closing edge from the last point to the first, and only a strictly longer
        /// edge replaces the best, so the first of equal edges wins. Fewer than two points, or only
        /// zero-length edges, give 0 with both indices -1.
        /// </summary>
        public static double FindLongestEdge(List<REXxyz> points, out int pointIndex1, out int pointIndex2)
        {
            double maxValue = 0;
            pointIndex1 = -1;
            pointIndex2 = -1;
            for (int i = 0; i < points.Count; i++)
            {
                int last = i == points.Count - 1 ? 0 : i + 1;
                double rr = REXGeometry.GetDistance(points[i], points[last]);
                if (rr > maxValue)
                {
                    pointIndex1 = i;
                    pointIndex2 = last;
                    maxValue = rr;
                }
            }
            return maxValue;
        }

        /// <summary>
        /// Wraps to 0 past the end, and PreviousIndex wraps to max - 1 before the start:
        /// NextIndex(4, 3) is 0 and PreviousIndex(4, 0) is 3.
        /// </summary>
        public static int NextIndex(int max, int current)
        {
            return (current + 1 < max) ? current + 1 : 0;
        }

        public static int PreviousIndex(int max, int current)
        {
            return (current == 0) ? max - 1 : current - 1;
        }
    }
}
