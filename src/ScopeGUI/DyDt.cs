/*
 * Gives the slope between each pair of neighbouring entries of a dictionary, taken in its
 * enumeration order and keyed by the first x of each pair.
 */
using System;
using System.Collections.Generic;

namespace ScopeGUI
{
    public class DyDt
    {
        public Dictionary<double, double> CalcDyDt(Dictionary<double, double> data)
        {

            Dictionary<double, double> dyDtData = new Dictionary<double, double>();
            Dictionary<double,double>.KeyCollection keys = data.Keys;
            Dictionary<double,double>.ValueCollection val = data.Values;

            double[] dataKeys = new double[data.Count];
            double[] dataValues = new double[data.Count];

            keys.CopyTo(dataKeys,0);
            val.CopyTo(dataValues,0);

            for (int i = 0; i < dataKeys.Length; i++)
            {
                double diff = 0;
                if (i < (dataKeys.Length - 1))
                {
                    // For keys 0 and 1 with values 2 and 5, diff = (2 - 5) / (0 - 1) = 3. The last
                    // entry has no next entry and gets no result, so input with zero or one entry
                    // returns an empty dictionary.
                    diff = (dataValues[i] - dataValues[i + 1]) / (dataKeys[i] - dataKeys[i + 1]);
                    dyDtData.Add(dataKeys[i], diff);
                }
            }
            return dyDtData;
        }
    }

}
