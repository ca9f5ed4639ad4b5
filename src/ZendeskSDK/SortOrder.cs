/*
 * Ascending is zero and the default; Descending is one.
 */
using UnityEngine;

namespace ZendeskSDK
{
	public enum SortOrder
	{
		Ascending,
		Descending
	}
}
