/*
 * Parses the main remote config XML into settings read by DataClient. Four elements are required
 * and are clamped or split; the rest are optional and keep their defaults (null, 0 or false) when
 * absent.
 */
using System;
using System.Xml;

public class RemoteConfig
{

	public int Delay{get; set;}

	public bool ShowHouseAds{get; set;}

	public string[] Dir{get; set;}

	public int Frequency{get; set;}

	public string UtmSource{get; set;}

	public string UtmMedium{get; set;}

	public string UtmTerm{get; set;}

	public string UtmCampaign{get; set;}

    public int StartFrom{ get; set; }

    public bool ShowNormalAds{ get; set; }

    public bool Alternate{ get; set; }

	public string ForceUpdate{ get; set; }

    /// <summary>
    /// An absent forceupdate element or the text "-1" gives false; a value such as "2.1" gives
    /// true.
    /// </summary>
    public bool ShouldForceUpdate{ get { return ForceUpdate != null && !ForceUpdate.Equals("-1"); } }

	public static RemoteConfig Create(string rawXML)
	{

		RemoteConfig c = new RemoteConfig();

		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.LoadXml(rawXML);

		// A missing required element throws NullReferenceException and malformed text throws
		// FormatException; DataClient catches either and raises InitFail.
		c.ShowHouseAds = Boolean.Parse(doc.DocumentElement["showHouseAds"].InnerText);
		// Split does no trimming, so "a, b" yields "a" and " b".
		c.Dir = doc.DocumentElement["dir"].InnerText.Split(',');
		c.Frequency = Int32.Parse(doc.DocumentElement["frequency"].InnerText);
		c.Delay = Int32.Parse(doc.DocumentElement["delay"].InnerText);

		// These clamps keep Frequency at least 1 and Delay at least 0, so a frequency of -3
		// becomes 1.
		if (c.Frequency <= 0)
			c.Frequency = 1;

		if (c.Delay < 0)
			c.Delay = 0;

		XmlElement e = doc.DocumentElement["utm_source"];
		if (e != null)
		{
			c.UtmSource = e.InnerText;
		}
		e = doc.DocumentElement["utm_medium"];
		if (e != null)
		{
			c.UtmMedium = e.InnerText;
		}
		e = doc.DocumentElement["utm_term"];
		if (e != null)
		{
			c.UtmTerm = e.InnerText;
		}
		e = doc.DocumentElement["utm_campaign"];
		if (e != null)
		{
			c.UtmCampaign = e.InnerText;
		}

        e = doc.DocumentElement["startFrom"];
        if (e != null)
        {
            c.StartFrom = Int32.Parse(e.InnerText);
        }

        e = doc.DocumentElement["showNormalAds"];
        if (e != null)
        {
            c.ShowNormalAds = Boolean.Parse(e.InnerText);
        }

        e = doc.DocumentElement["alternate"];
        if (e != null)
        {
            c.Alternate = Boolean.Parse(e.InnerText);
        }

		e = doc.DocumentElement["forceupdate"];
		if (e != null)
		{
			c.ForceUpdate = e.InnerText;
		}

        return c;
	}
}
