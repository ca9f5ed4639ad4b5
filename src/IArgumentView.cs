using UnityEngine;

/// <summary>
/// RefreshView takes no input, so the view must already hold whatever it draws.
/// </summary>
public interface IArgumentView {
    /// <summary>
	/// Need to implement function on processing view.
	/// </summary>
	void RefreshView();
}
