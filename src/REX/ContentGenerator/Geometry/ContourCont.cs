using System.Collections.Generic;
using REX.Common.Geometry;

namespace REX.ContentGenerator.Geometry
{
    /// <summary>
    /// A contour: its elements in path order.
    /// </summary>
    public class ContourCont
    {
        public List<ContourElem> ElemList = new List<ContourElem>();

        /// <summary>
        /// The points of all elements in path order. A point shared by two joined elements is
        /// listed once; the last element's end point only when end is true.
        /// </summary>
        public List<REXxyz> GetPointList(bool end)
        {
            List<REXxyz> lst = new List<REXxyz>();
            for (int i = 0; i < ElemList.Count; i++)
            {
                lst.AddRange(ElemList[i].GetPointList(end && i == ElemList.Count - 1));
            }
            return lst;
        }

        /// <summary>
        /// Transforms every element in place.
        /// </summary>
        public void Transform(TransformDbl trans, bool toLocal)
        {
            foreach (ContourElem elem in ElemList)
            {
                elem.Transform(trans, toLocal);
            }
        }
    }
}
