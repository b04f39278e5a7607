/*
 * Maps 32-bit video format codes to short display names. The names sit in a static table that the
 * first ToString call fills under a lock. The public fields hold the same codes as the table's
 * keys, so callers can compare against them or pass them to ToString. A code with no entry comes
 * back as its decimal digits.
 */
using System;
using System.Collections.Generic;

class FOURCC
{
    /// <summary>
    /// Maps each code to its name; it stays empty until the first ToString call fills it.
    /// </summary>
    private static readonly Dictionary<UInt32, string> _formats = new Dictionary<UInt32, string>();
  
    /// <summary>
    /// Each field's value equals a key entered by InitializeFormats, so ToString(YUY2) returns
    /// "YUY2".
    /// </summary>
    public static UInt32 YUY2 = 844715353;
    public static UInt32 I420 = 808596553;
    public static UInt32 YU12 = 842094169;
    public static UInt32 PYUV = 1448434000;
    public static UInt32 IYUV = 1448433993;
    public static UInt32 RGB1 = 826427218;
    public static UInt32 RGB2 = 843204434;
    public static UInt32 BGR2 = 844252994;
    public static UInt32 RGB3 = 859981650;
    public static UInt32 BGR3 = 861030210;
    public static UInt32 RGB4 = 876758866;
    public static UInt32 RGB5 = 893536082;
    public static UInt32 MJPG = 1196444237;
    public static UInt32 MSM9 = 961368909;
    public static UInt32 IMS9 = 961760585;
    public static UInt32 JPEG = 1195724874;
    public static UInt32 WMC9 = 960712023;
    public static UInt32 IWM9 = 961369929;
    public static UInt32 DIVX = 1482049860;
    public static UInt32 DIVI = 1230391620;
    public static UInt32 BOSCH_DIVX = 1146505540;
    public static UInt32 BOSCH_DIVI = 1347832132;
    public static UInt32 H264_INTRA = 875967048;
    public static UInt32 H264_INTER = 875967049;

    /// <summary>
    /// Writes through the indexer, so a second run overwrites the same entries rather than throwing
    /// on duplicate keys.
    /// </summary>
    private static void InitializeFormats()
    {
        _formats[844715353u] = "YUY2";
        _formats[808596553u] = "I420";
        _formats[842094169u] = "YU12";
        _formats[1448434000u] = "PYUV";
        _formats[1448433993u] = "IYUV";
        _formats[826427218u] = "RGB1";
        _formats[843204434u] = "RGB2";
        _formats[844252994u] = "BGR2";
        _formats[859981650u] = "RGB3";
        _formats[861030210u] = "BGR3";
        _formats[876758866u] = "RGB4";
        _formats[893536082u] = "RGB5";
        _formats[1196444237u] = "MJPG";
        _formats[961368909u] = "MSM9";
        _formats[961760585u] = "IMS9";
        _formats[1195724874u] = "JPEG";
        _formats[960712023u] = "WMC9";
        _formats[961369929u] = "IWM9";
        _formats[1482049860u] = "DIVX";
        _formats[1230391620u] = "DIVI";
        _formats[1146505540u] = "BOSCH_DIVX";
        _formats[1347832132u] = "BOSCH_DIVI";
        _formats[875967048u] = "H264_INTRA";
        _formats[875967049u] = "H264_INTER";
    }
	
	/// <summary>
	/// A static method taking the code, not an override of object.ToString; for example 844715353
	/// gives "YUY2".
	/// </summary>
	public static string ToString(UInt32 aFourcc)
	{
        // An empty table is the only signal that initialization has not run; frames of several
        // channels come on several threads, so the check and the filling are under the table's
        // lock, and the table is only read once it is full.
        lock (_formats)
        if (_formats.Count == 0)
        {
            InitializeFormats();
        }
        // A code not in the table is named by its number.
        string lFourccName;
        // A single lookup both tests for the key and fetches the name; an unknown code such as
        // 12345 yields the string "12345".
        if (!_formats.TryGetValue(aFourcc, out lFourccName))
            lFourccName = aFourcc.ToString();
		return lFourccName;        
	}
}
