/*
 * Auto-play starts with a completion callback and an optional about-to-lose callback; Terminate
 * stops it.
 */
using System;

namespace Match3 {
	public interface IAutoPlayAgent {
		void StartPlay(Action onComplete, Action onAboutToLose = null);
		void Terminate();
	}
}
