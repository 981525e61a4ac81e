/*
 * Estimates a power spectrum from trace samples. CalcFFT takes the dictionary's values in
 * enumeration order, ignoring keys, drops the samples before the configured starting point, and
 * passes the rest to psd. psd removes the least-squares line, cuts the samples into
 * half-overlapping segments of the configured size, then windows and transforms each segment with
 * fft. It averages the squared magnitudes and can convert them to decibels; fft reorders its input
 * with Scramble before its butterfly passes. The result maps each bin frequency to its power.
 */
using System;
using System.Collections.Generic;

namespace ScopeGUI
{
  class FFT
  {
    private const double M_PI_DFT = 3.14159265358979;
    /// <summary>
    /// Return codes of psd; CalcFFT does not read them, and on an error the output arrays keep
    /// their initial zeros.
    /// </summary>
    private const Int32 PSD_FFTSIZE_ERROR = 1;
    private const Int32 PSD_OK = 0;
    private const Int32 PSD_WINTYPE_ERROR = 2;
    private FftSettings fftSetting;
    /// <summary>
    /// Per-call working values, set at the start of each CalcFFT call.
    /// </summary>
    private Int32 iInSize = 0;
    private Int32 iOutSize = 0;
    private bool m_logarithm = false;

    public FFT(FftSettings fftSettings)
    {
      this.fftSetting = fftSettings;
    }

      public FftSettings FftSetting
      {
          get { return fftSetting; }
          set { fftSetting = value; }
      }

    /// <summary>
    /// Produces NumberOfPoints/2 entries. nData, maxX and maxY are value parameters, so the
    /// assignments below stay local and serve only the check at the end. Returns false with an
    /// empty dictionary when no frequency exceeds 0, e.g. when NumberOfPoints is not 128, 256, 512
    /// or 1024 and psd leaves the arrays zeroed. In linear mode it also returns false when no power
    /// exceeds 0.
    /// </summary>
    public bool CalcFFT(Int32 nData,
                          Double maxX,
                          Double maxY,
                          Double dSampleRateInSecond,
                      Dictionary<double, double> history_data_list,
                      out Dictionary<double, double> out_data)
    {
        out_data = new Dictionary<double, double>();
        iOutSize = fftSetting.NumberOfPoints;
        m_logarithm = fftSetting.FftDisplayMode==FftDisplayMode.Logarithmic;
        iInSize = history_data_list.Count;

        double[] data = new double[iInSize];
        double[] dFrequency = new double[iOutSize / 2];
        double[] dFFT = new double[iOutSize / 2];

        //make data compatible with old code:
        int i=0;
        foreach(KeyValuePair<double,double> data_item in history_data_list)
        {
          data[i] = data_item.Value;
          i++;
        }

        Int32 delta_start = fftSetting.StartingPoint;
        // This test resets every negative or out-of-range starting point to 0, so only values from
        // 0 up to the data size reach the call below.
        if (delta_start >= iInSize || delta_start < 0)
        {
            delta_start = 0;
        }
        // The samples from the starting point on are moved to the front for the call below.
        Array.Copy(data, delta_start, data, 0, iInSize - delta_start);
        // Example: 10 samples with StartingPoint 3 move samples 3..9 to indexes 0..6, and psd is
        // told there are 7.
        psd(data, dSampleRateInSecond, iInSize - delta_start, WindowType.WINDOW_CARBOX, iOutSize, dFFT, dFrequency, m_logarithm);
        nData = iOutSize / 2;
        maxX = 0;
        maxY = 0;

        out_data.Clear();
        Dictionary<double, double> data_for_display = new Dictionary<double, double>();
        for (Int32 i_iter = 0; i_iter < nData; i_iter++)
        {
            if (dFrequency[i_iter] > maxX)
            {
                maxX = dFrequency[i_iter];
            }

            if (dFFT[i_iter] > maxY)
            {
                maxY = dFFT[i_iter];
            }

            if (!data_for_display.ContainsKey(dFrequency[i_iter]))
            {
                data_for_display.Add(dFrequency[i_iter], dFFT[i_iter]);
            }
            else
            {
                data_for_display[dFrequency[i_iter]] = dFFT[i_iter];
            }
        }
        out_data = data_for_display;
        // In log mode the powers are in decibels and may be zero or negative, so only the
        // frequency maximum is tested.
        if (maxX == 0 || (!m_logarithm && maxY == 0))
        {
            out_data.Clear();
            return false;
        }
        return true;
    }


    /// <summary>
    /// Modifies pdft_data in place and fills only the first n_FFTSize/2 entries of each output
    /// array.
    /// </summary>
    private Int32 psd(Double[] pdft_data,//DFT data to be analyzed. (IN)
                              Double dft_Ts,//sampling rate. (IN)
                              Int32 n_DataSize,//data size(IN)
                              WindowType n_TypeWin,//window type(IN)
                              Int32 n_FFTSize,//FFT size(IN)
                              Double[] pdft_FFTData,//FFT data(OUT)
                              Double[] pdft_frq, //Frequency data(OUT)
                              Boolean iVisual)  //log
    {
        Int32 i;
        Int32 k;
        Int32 m;
        Int32 n;
        Double dx;
        Double di;

        Double x = 0;
        Double y = 0;
        Double z = 0;

        // With u = i/n, these sums give (after the divisions below) x = Σu², y = Σu·d and z = Σd,
        // and a below equals Σu; these are the terms of a straight-line least-squares fit.
        for (i = 0; i < n_DataSize; i++)
        {
            x += (Double)i * i;
            y += i * pdft_data[i];
            z += pdft_data[i];
        }
        // Evaluated left to right as (x / n) / n.
        x = x / n_DataSize / n_DataSize;
        y = y / n_DataSize;

        Double a = (n_DataSize - 1) / 2.0;
        Double b = n_DataSize;
        // Solves the 2×2 normal equations through their inverse with determinant D: d_hensa is the
        // fitted slope in u and d_str the intercept.
        Double D = x * b - a * a;
        Double A = b / D;
        di = -a / D;
        dx = x / D;
        Double d_hensa = A * y + di * z;
        Double d_str = di * y + dx * z;

        // Subtracting the fitted line removes the offset and linear drift before the spectrum is
        // taken.
        for (i = 0; i < n_DataSize; i++)
        {
            pdft_data[i] = pdft_data[i] - d_hensa * i / n_DataSize - d_str;
        }

        Double[] data;
        Double[] i_data;
        Double[] window;
        Double d_win = 0;

        // m is log2 of the size, the number of butterfly passes fft makes.
        switch (n_FFTSize)
        {
            case 128:
                m = 7;
                break;
            case 256:
                m = 8;
                break;
            case 512:
                m = 9;
                break;
            case 1024:
                m = 10;
                break;
            default:
                return PSD_FFTSIZE_ERROR;
        }

        data = new Double[n_FFTSize];
        i_data = new Double[n_FFTSize];
        window = new Double[n_FFTSize];

        switch (n_TypeWin)
        {
            //****WINDOW
            case WindowType.WINDOW_CARBOX:
                // Rectangular window; d_win, the sum of squared window values, then equals
                // n_FFTSize, e.g. 256 for 256 points.
                for (i = 0; i < n_FFTSize; i++)
                {
                    window[i] = 1;
                    d_win += window[i] * window[i];
                }
                break;
            case WindowType.WINDOW_HAMMING:
                for (i = 0; i < n_FFTSize; i++)
                {
                    window[i] = 0.54 - 0.46 * Math.Cos(2 * M_PI_DFT * i / (n_FFTSize - 1));
                    d_win += window[i] * window[i];
                }
                break;
            case WindowType.WINDOW_HANNING:
                for (i = 0; i < n_FFTSize; i++)
                {
                    window[i] = 0.5 - 0.5 * Math.Cos(2 * M_PI_DFT * (i + 1) / (n_FFTSize + 1));
                    d_win += window[i] * window[i];
                }
                break;
            case WindowType.WINDOW_BLACKMAN:
                for (i = 0; i < n_FFTSize; i++)
                {
                    window[i] = 0.42 - 0.5 * Math.Cos(2 * M_PI_DFT * i / (n_FFTSize - 1)) + 0.08 * Math.Cos(4 * M_PI_DFT * i / (n_FFTSize - 1));
                    d_win += window[i] * window[i];
                }
                break;
            default:
                return PSD_WINTYPE_ERROR;
        }

        for (i = 0; i < n_FFTSize / 2; i++)
        {
            pdft_FFTData[i] = 0;
        }

        k = 0;
        n = n_DataSize;

        // Segment starts are a_data samples apart, so consecutive segments overlap by half.
        Int32 a_data = n_FFTSize / 2;

        do
        {
            // n becomes the number of samples from the next segment start to the end, so n -
            // a_data >= 0 means the current segment fits whole. Example: 512 samples and size 256
            // give segments at 0, 128 and 256, and the loop stops with k = 3; with 100 samples,
            // one segment takes all 100 and the rest is zero.
            n = n - n_FFTSize + a_data;

            if (n - a_data >= 0)
            {
                for (i = 0; i < n_FFTSize; i++)
                {
                    data[i] = window[i] * pdft_data[(n_FFTSize - a_data) * k + i];
                    i_data[i] = 0;
                }

            }
            else
            {
                for (i = 0; i < n + n_FFTSize - a_data; i++)
                {
                    data[i] = window[i] * pdft_data[(n_FFTSize - a_data) * k + i];
                    i_data[i] = 0;
                }

            }

            // Zero-pads the tail of a short final segment; for a whole segment the start is at
            // least n_FFTSize and the loop does not run.
            for (i = n + n_FFTSize - a_data; i < n_FFTSize; i++)
            {
                data[i] = 0;
                i_data[i] = 0;
            }

            k++;
            fft(data, i_data, m, 1);

            for (i = 0; i < n_FFTSize / 2; i++)
            {
                pdft_FFTData[i] = pdft_FFTData[i] + data[i] * data[i] + i_data[i] * i_data[i];
            }

        } while (n - a_data > 0);

        // Dividing by k*d_win averages over the segments and normalizes for window energy; in log
        // mode the result is 10·log10 of that value.
        for (i = 0; i < n_FFTSize / 2; i++)
        {
            if (!iVisual)
            {
                pdft_FFTData[i] = pdft_FFTData[i] / (k * d_win);
            }

            else
            {
                // In log mode the division comes before taking the log, so the scaling is the
                // same as in linear mode.
                pdft_FFTData[i] = 10 * Math.Log10(pdft_FFTData[i] / (k * d_win));
            }
        }

        //Frequency
        for (i = 0; i < n_FFTSize / 2; i++)
        {
            // Bin spacing is 1/(n_FFTSize·dft_Ts), so dft_Ts acts as the sample period; e.g. 256
            // points put bin 1 at 1/(256·dft_Ts).
            pdft_frq[i] = (Double)i / (Double)n_FFTSize / dft_Ts;
        }

        return PSD_OK;
    }

    /// <summary>
    /// In-place radix-2 transform of 2^ldn complex points held as separate real and imaginary
    /// arrays. After bit-reversal ordering, pass i combines pairs nv2 apart within blocks of m =
    /// 2^i, using twiddle angle k·iS·π/nv2; iS sets the sign of that angle.
    /// </summary>
    private void fft(Double[] fr, Double[] fi, Int32 ldn, Int32 iS)
    {
        int i;
        int m;
        int t;
        int j;
        int k;
        int nv2;
        double theta;
        double ang, ce, se;
        double sr, si;
        double tr, ti;
        Int32 n = (1 << ldn);

        theta = iS * M_PI_DFT;

        Scramble(fr, fi, n);

        for (i = 1; i <= ldn; i++)
        {
            m = (1 << i);
            nv2 = m >> 1;

            ang = theta / nv2;

            for (k = 0; k < nv2; k++)
            {
                ce = ang * k;
                se = Math.Sin(ce);
                ce = Math.Cos(ce);
                for (j = k; j < n; j += m)
                {
                    t = j + nv2;
                    sr = fr[t] * ce - fi[t] * se;
                    si = fr[t] * se + fi[t] * ce;
                    tr = fr[j];
                    fr[j] += sr;
                    fr[t] = tr - sr;
                    ti = fi[j];
                    fi[j] += si;
                    fi[t] = ti - si;
                }
            }
        }

    }
    /// <summary>
    /// Bit-reversal permutation: target is kept as the reverse of temp by adding one at the top bit
    /// and carrying downward in the XOR loop. Swapping only when target &gt; temp exchanges each
    /// pair once; indexes 0 and n−1 reverse to themselves and are skipped. Example, n = 8: 1↔4 and
    /// 3↔6 are swapped, while 2 and 5 stay put.
    /// </summary>
    private void Scramble(Double[] fr, Double[] fi, Int64 n)
    {

        Int64 limit = n - 1;
        Int64 target = 0;
        Int64 mask;

        for (Int64 temp = 1; temp < limit; temp++)
        {
            mask = n >> 1;

            while (((target = target ^ mask) & mask) == 0)
            {
                mask >>= 1;
            }

            if (target > temp)
            {
                Swap(ref fr[temp], ref fr[target]);
                Swap(ref fi[temp], ref fi[target]);
            }
        }
    }

    private void Swap(ref Double p, ref Double p_2)
    {
        Double ca = p;
        p = p_2;
        p_2 = ca;
    }
  }
}
