/*
 * Picks the ITutorial implementation for a model's type. Any type without a case falls back to
 * NullTutorial, which permits all input. The two hammer tutorials also receive the manager for
 * completion tracking.
 */
namespace Match3 {

	public class TutorialFactory {

		public static ITutorial Create(TutorialModel tutorialModel, TutorialManager tutorialManager) {
			ITutorial tutorial = new NullTutorial();
			switch (tutorialModel.type) {
				case TutorialType.Swap:
					tutorial = new TutorialSwap(tutorialModel);
					break;
				case TutorialType.DoubleClick:
					tutorial = new TutorialDoubleClick(tutorialModel);
					break;
				case TutorialType.ClickToContinue:
					tutorial = new TutorialClickToContinue(tutorialModel);
					break;
				case TutorialType.Hammer:
					tutorial = new TutorialHammer(tutorialModel, tutorialManager);
					break;
				case TutorialType.RainbowHammer:
					tutorial = new TutorialRainbowHammer(tutorialModel, tutorialManager);
					break;
			}
			return tutorial;
		}

	}

}
