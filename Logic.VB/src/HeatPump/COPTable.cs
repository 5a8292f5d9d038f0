/*
 * Stores heat-pump COP values on an integer grid keyed by TVL and then TSole, and estimates COP
 * for any pair of temperatures. SetValue fills the grid. getCOP answers an exact grid hit
 * directly; otherwise detectLULORUROetc finds the nearest stored point in each quadrant around the
 * query, and getCOP averages linear interpolations along the edges between them. An empty grid
 * falls back to a line over TSole alone.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Logic.VB.HeatPump
{
    public class COPTable
    {
        /// <summary>
        /// Outer key is TVL, inner key TSole; an inner dictionary exists only after a value is set
        /// for that TVL.
        /// </summary>
        private Dictionary<int, Dictionary<int, double>> myCOPTable = null;

        public COPTable()
        {
            myCOPTable = new Dictionary<int, Dictionary<int, double>>();
        }

        /// <summary>
        /// A repeated (TVL, TSole) pair overwrites the earlier value instead of throwing.
        /// </summary>
        public void SetValue(int TVL, int TSole, double v)
        {
            if (myCOPTable.ContainsKey(TVL))
            {
                if (myCOPTable[TVL].ContainsKey(TSole))
                    myCOPTable[TVL][TSole] = v;
                else
                    myCOPTable[TVL].Add(TSole, v);
            }
            else
            {
                Dictionary<int, double> myDict = new Dictionary<int, double>();
                myDict.Add(TSole, v);
                myCOPTable.Add(TVL, myDict);
            }
        }

        public double getCOP(double TVL, double TSole)
        {
            // Fallback ignores TVL. TSole 10 gives 2.9 + 15/30 * 2.4 = 4.1; TSole is capped at 25
            // (5.3) but not from below, so TSole -40 gives 0.1, which the floor raises to 1.
            if (myCOPTable.Count == 0)
            {
                double COP = 3.0;
                double t = TSole;
                if (t > 25) t = 25;
                COP = 2.9 + (((t - -5) / (25 - -5)) * (5.3 - 2.9));
                if (COP < 1) COP = 1;
                return COP;
            }

            // Only whole-number inputs with an existing key pair hit here; 30.5 falls through to
            // interpolation.
            if ((TVL == (int)Math.Round(TVL)) && (TSole == (int)Math.Round(TSole))
                && (myCOPTable.ContainsKey((int)Math.Round(TVL)))
                && (myCOPTable[(int)Math.Round(TVL)].ContainsKey((int)Math.Round(TSole))))
            {
                return myCOPTable[(int)Math.Round(TVL)][(int)Math.Round(TSole)];
            }

            Point LU = new Point();
            Point LO = new Point();
            Point RU = new Point();
            Point RO = new Point();

            // If any quadrant has no stored point, for example beyond the largest or smallest
            // keys, the result is 1.
            if (detectLULORUROetc(TVL, TSole, ref LU, ref LO, ref RU, ref RO) == false) return 1;

            // Corner values keep their full precision when interpolating. Each getCOP call on
            // an exact key returns at the direct-lookup step, so this does not recurse further.
            double COP1 = Interpolate(TVL, LU.X, getCOP(LU.X, LU.Y), RU.X, getCOP(RU.X, RU.Y));
            // COP1 and COP2 interpolate along TVL on the lower and upper TSole side; COP3 and COP4
            // interpolate along TSole on the left and right TVL side.
            double COP2 = Interpolate(TVL, LO.X, getCOP(LO.X, LO.Y), RO.X, getCOP(RO.X, RO.Y));
            double COP3 = Interpolate(TSole, LU.Y, getCOP(LU.X, LU.Y), LO.Y, getCOP(LO.X, LO.Y));
            double COP4 = Interpolate(TSole, RU.Y, getCOP(RU.X, RU.Y), RO.Y, getCOP(RO.X, RO.Y));

            // Corners (30,0)=3, (40,0)=4, (30,10)=4, (40,10)=5 and query (35,5) give 3.5, 4.5, 3.5
            // and 4.5, so the mean is 4.0.
            return (COP1 + COP2 + COP3 + COP4) / 4.0;
        }

        /// <summary>
        /// A query on a grid line makes both corners share a coordinate, so s is 0 and y1 is
        /// returned instead of dividing by zero.
        /// </summary>
        private double Interpolate(double x, double x1, double y1, double x2, double y2)
        {
            double s = x2 - x1;
            if (s == 0.0) return y1;
            return y1 + ((y2 - y1) * (x - x1) / s);
        }

        /// <summary>
        /// Barycentric test: the point counts as inside only when all three weights are strictly
        /// positive, so points on an edge or vertex return false.
        /// </summary>
        private bool PointInTrianlge(Point p,
                              Point p1, Point p2, Point p3)
        {

            double lambda1 = (double)((p2.Y - p3.Y) * (p.X - p3.X) +
                                    (p3.X - p2.X) * (p.Y - p3.Y)) /
                        (double)((p2.Y - p3.Y) * (p1.X - p3.X) +
                                    (p3.X - p2.X) * (p1.Y - p3.Y));

            double lambda2 = (double)((p3.Y - p1.Y) * (p.X - p3.X) + (p1.X - p3.X) * (p.Y - p3.Y)) /
              (double)((p2.Y - p3.Y) * (p1.X - p3.X) +
                       (p3.X - p2.X) * (p1.Y - p3.Y));

            double lambda3 = 1 - lambda1 - lambda2;

            if (lambda1 > 0 && lambda2 > 0 && lambda3 > 0)
                return true;
            return false;
        }

        /// <summary>
        /// Keeps, per quadrant, the stored point closest to the query; a key equal to TVL or TSole
        /// qualifies for several quadrants, giving shared corners. Returns false if any quadrant
        /// stays empty.
        /// </summary>
        private bool detectLULORUROetc(double TVL, double TSole, ref Point LU, ref Point LO, ref Point RU, ref Point RO)
        {
            double minLU = double.MaxValue;
            double minLO = double.MaxValue;
            double minRU = double.MaxValue;
            double minRO = double.MaxValue;

            bool ret = true;

            foreach (KeyValuePair<int, Dictionary<int, double>> item in myCOPTable)
            {
                if (item.Key <= TVL)
                {
                    foreach (KeyValuePair<int, double> item1 in item.Value)
                    {
                        if (item1.Key <= TSole)
                        {
                            // Distance uses the query rounded to whole numbers, while the quadrant
                            // tests use unrounded values; with strict less-than, the first equally
                            // distant point in enumeration order wins.
                            double thisminLU = euclid(new Point((int)Math.Round(TVL), (int)Math.Round(TSole)), new Point(item.Key, item1.Key));
                            if (thisminLU < minLU)
                            {
                                minLU = thisminLU;
                                LU.X = item.Key;
                                LU.Y = item1.Key;
                            }
                        }
                        if (item1.Key >= TSole)
                        {
                            double thisminLO = euclid(new Point((int)Math.Round(TVL), (int)Math.Round(TSole)), new Point(item.Key, item1.Key));
                            if (thisminLO < minLO)
                            {
                                minLO = thisminLO;
                                LO.X = item.Key;
                                LO.Y = item1.Key;
                            }
                        }
                    }
                }
                if (item.Key >= TVL)
                {
                    foreach (KeyValuePair<int, double> item1 in item.Value)
                    {
                        if (item1.Key <= TSole)
                        {
                            double thisminRU = euclid(new Point((int)Math.Round(TVL), (int)Math.Round(TSole)), new Point(item.Key, item1.Key));
                            if (thisminRU < minRU)
                            {
                                minRU = thisminRU;
                                RU.X = item.Key;
                                RU.Y = item1.Key;
                            }
                        }
                        if (item1.Key >= TSole)
                        {
                            double thisminRO = euclid(new Point((int)Math.Round(TVL), (int)Math.Round(TSole)), new Point(item.Key, item1.Key));
                            if (thisminRO < minRO)
                            {
                                minRO = thisminRO;
                                RO.X = item.Key;
                                RO.Y = item1.Key;
                            }
                        }
                    }
                }
            }

            // A minimum still at MaxValue means no point fell in that quadrant.
            if (minLU == double.MaxValue)
                ret = false;
            if (minLO == double.MaxValue)
                ret = false;
            if (minRU == double.MaxValue)
                ret = false;
            if (minRO == double.MaxValue)
                ret = false;

            return ret;
        }

        private double euclid(Point P1, Point P2)
        {
            return Math.Sqrt(Math.Pow(P2.X - P1.X, 2) + Math.Pow(P2.Y - P1.Y, 2));
        }
    }
}
