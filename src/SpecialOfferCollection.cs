/*
 * A ScriptableObject asset that holds the list of special offer definitions.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class SpecialOfferCollection : ScriptableObject
{
	public List<SpecialOffer> SpecialOffers;
}
