/*
 * Builds a promotion from an ad-info XML string. The referral query suffix is filled from the UTM
 * values, and each event element becomes a button record whose rectangle attribute is picked by
 * the screen resolution name.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Text.RegularExpressions;
using System;

public class Promotion {

	public List<PromotionButtonEvent> events;
	public Texture2D texture;

	private const string ReferralParamsTemplate = "&referrer=utm_source%3D{utm_source}%26utm_medium%3D{utm_medium}%26utm_term%3D{utm_term}%26utm_campaign%3D{utm_campaign}";
	private string referralURLParams;
	public string ReferralURLParams{
		get{
			return referralURLParams;
		}
	}

	public Promotion(string bundleID, string utm_source, string utm_medium, string utm_term, string utm_campaign){

		events = new List<PromotionButtonEvent>();

		// Each UTM value must be non-null, since Regex.Replace rejects a null replacement, and a
		// dollar sign in one would be read as a substitution token.
		referralURLParams = ReferralParamsTemplate;
		referralURLParams = Regex.Replace(referralURLParams, "{utm_source}" , utm_source);
		referralURLParams = Regex.Replace(referralURLParams, "{utm_medium}" , utm_medium);
		referralURLParams = Regex.Replace(referralURLParams, "{utm_term}" , utm_term);
		referralURLParams = Regex.Replace(referralURLParams, "{utm_campaign}" , utm_campaign);
		referralURLParams = Regex.Replace(referralURLParams, "{bundleID}" , bundleID);
	}

	public static Promotion Create(string rawXML, string bundleID,string utm_source, string utm_medium, string utm_term, string utm_campaign, string resolution){

		// For example, "image_landscape_m" selects the "lrectm" attribute for BtnRect.
		string rectAttrName = GetAttributeNameForResolution(resolution);

		Promotion promotion = new Promotion(bundleID, utm_source, utm_medium, utm_term, utm_campaign);

		XmlDocument xml = new XmlDocument();
		// A null resolver stops the parser from fetching external resources that the document
		// references.
		xml.XmlResolver = null;
		xml.LoadXml(rawXML);

		// Expects a root element b with event children; every event needs click, color, al and the
		// chosen rect attribute, or indexing the missing one throws NullReferenceException.
		XmlNodeList nodes = xml.SelectNodes("b/event");
		foreach(XmlNode node in nodes){

			PromotionButtonEvent buttonEvent = new PromotionButtonEvent();

			buttonEvent.Click = node.Attributes["click"].Value;
			buttonEvent.Color = node.Attributes["color"].Value;
			buttonEvent.Alpha = node.Attributes["al"].Value;
			buttonEvent.BtnRect = node.Attributes[rectAttrName].Value;

			promotion.events.Add(buttonEvent);
		}

        return promotion;
    }

	private static string GetAttributeNameForResolution(string resolution){

		// Covers the names DataClient.CalculateResolution can build; any other string falls back
		// to the largest landscape rect, so "foo" gives "lrectxh".
		switch(resolution){

		case "image_l":
			return "rectl";
		case "image_m":
			return "rectm";
		case "image_h":
			return "recth";
		case "image_x":
			return "rectx";
		case "image_xh":
			return "rectxh";

		case "image_landscape_l":
			return "lrectl";
		case "image_landscape_m":
			return "lrectm";
		case "image_landscape_h":
			return "lrecth";
		case "image_landscape_x":
			return "lrectx";
		case "image_landscape_xh":
			return "lrectxh";

		default:
			return "lrectxh";
		
		}
	}
}

/// <summary>
/// Being a struct, an element read from the events list is a copy, and changing it leaves the list
/// unchanged.
/// </summary>
public struct PromotionButtonEvent
{
		
	private string click; 
	private string color; 
	private string alpha; 
	private string screenRes; 
	private string btnRect; 

	public string Click{
		get{ return click; }
		set{ click = value; }
	}
	public string Color{
		get{
			return color;
		}
		set{
			color = value;
		}
	}
	public string Alpha{
		get{
			return alpha;
		}
		set{
			alpha = value;
		}
	}
	public string ScreenRes{
		get{ return screenRes; }
		set{ screenRes = value; }
	}
	public string BtnRect{
		get{ return btnRect; }
		set{ btnRect = value; }
	}

}
