/*
 * Four sort keys: position, title, creation time and update time.
 */
using UnityEngine;

namespace ZendeskSDK
{
	public enum SortBy
	{
		Position,
		Title,
		CreatedAt,
		UpdatedAt,
	}
}
