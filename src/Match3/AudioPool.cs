/*
 * Central sound player for board events. Awake publishes the component as a static instance, and
 * Play maps a Match3AudioType to one of the sound prefabs assigned in the Inspector. CreateAudio
 * then spawns that prefab from the TrashMan pool under this object and tells it to play.
 */
using UnityEngine;

namespace Match3
{
	public class AudioPool : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake, so it is null until an AudioPool wakes; if more than one wakes, callers
		/// reach whichever assigned itself last.
		/// </summary>
		public static AudioPool Instance;

		/// <summary>
		/// Sound prefabs, one per audio type handled in Play; each must carry a
		/// Match3SoundComponent for CreateAudio to start it.
		/// </summary>
		public GameObject boxObstacleDestroy1Audio;
		public GameObject boxObstacleDestroy2Audio;
		public GameObject boxObstacleClickAudio;
		
		public GameObject honeyObstacleDestroyAudio;
		public GameObject honeyObstacleFlower1Audio;
		public GameObject honeyObstacleFlower2Audio;
		public GameObject honeyObstacleBeeAudio;
		
		public GameObject iceDestroy1Audio;
		public GameObject iceDestroy2Audio;
		
		public GameObject chainClickAudio;
		public GameObject chainDestroyAudio;
		public GameObject candleDestroy1Audio;
		public GameObject candleDestroy2Audio;
		
		public GameObject coconutDestroy1Audio;
		public GameObject coconutDestroy2Audio;
		public GameObject coconutClickAudio;
		
		public GameObject jamDestroyAudio;
		public GameObject jellyClickAudio;
		public GameObject jellyDestroyAudio;
		
		public GameObject wallDestroyAudio;
		
		public GameObject breadsterAudio;
		
		public GameObject iceCreamDestroy1Audio;
		public GameObject iceCreamDestroy2Audio;
		
		public GameObject teaCupFallAudio;
		public GameObject teaCupDestroyAudio;
		
		public GameObject garlandDestroyAudio;
		public GameObject garlandClickAudio;
		
		
		private void Awake()
		{
			Instance = this;
		}

		/// <summary>
		/// Each case plays exactly one prefab, and types with no case fall to default and play
		/// nothing. Numbered variants such as Destroy1 and Destroy2 are separate types, so the
		/// caller chooses which one plays; this switch never picks between them.
		/// </summary>
		public void Play(Match3AudioType type)
		{
			switch (type)
			{
				case Match3AudioType.BoxClick:
					CreateAudio(boxObstacleClickAudio);
					break;
				case Match3AudioType.BoxDestroy1:
					CreateAudio(boxObstacleDestroy1Audio);
					break;
				case Match3AudioType.BoxDestroy2:
					CreateAudio(boxObstacleDestroy2Audio);
					break;
				case Match3AudioType.HoneyDestroy:
					CreateAudio(honeyObstacleDestroyAudio);
					break;
				case Match3AudioType.HoneyFlower1:
					CreateAudio(honeyObstacleFlower1Audio);
					break;
				case Match3AudioType.HoneyFlower2:
					CreateAudio(honeyObstacleFlower2Audio);
					break;
				case Match3AudioType.HoneyBee:
					CreateAudio(honeyObstacleBeeAudio);
					break;
				case Match3AudioType.IceDestroy1:
					CreateAudio(iceDestroy1Audio);
					break;
				case Match3AudioType.IceDestroy2:
					CreateAudio(iceDestroy2Audio);
					break;
				case Match3AudioType.ChainClick:
					CreateAudio(chainClickAudio);
					break;
				case Match3AudioType.ChainDestroy:
					CreateAudio(chainDestroyAudio);
					break;
				case Match3AudioType.CandleDestroy1:
					CreateAudio(candleDestroy1Audio);
					break;
				case Match3AudioType.CandleDestroy2:
					CreateAudio(candleDestroy2Audio);
					break;
				case Match3AudioType.CoconutClick:
					CreateAudio(coconutClickAudio);
					break;
				case Match3AudioType.CoconutDestroy1:
					CreateAudio(coconutDestroy1Audio);
					break;
				case Match3AudioType.CoconutDestroy2:
					CreateAudio(coconutDestroy2Audio);
					break;
				case Match3AudioType.JamDestroy:
					CreateAudio(jamDestroyAudio);
					break;
				case Match3AudioType.JellyClick:
					CreateAudio(jellyClickAudio);
					break;
				case Match3AudioType.JellyDestroy:
					CreateAudio(jellyDestroyAudio);
					break;
				case Match3AudioType.WallDestroy:
					CreateAudio(wallDestroyAudio);
					break;
				case Match3AudioType.Breadster:
					CreateAudio(breadsterAudio);
					break;
				case Match3AudioType.IceCreamDestroy1:
					CreateAudio(iceCreamDestroy1Audio);
					break;
				case Match3AudioType.IceCreamDestroy2:
					CreateAudio(iceCreamDestroy2Audio);
					break;
				case Match3AudioType.TeaCupDestroy:
					CreateAudio(teaCupDestroyAudio);
					break;
				case Match3AudioType.TeaCupFall:
					CreateAudio(teaCupFallAudio);
					break;
				case Match3AudioType.GarlandDestroy:
					CreateAudio(garlandDestroyAudio);
					break;
				case Match3AudioType.GarlandClick:
					CreateAudio(garlandClickAudio);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// The object comes from TrashMan's pool at the world origin and is parented under this
		/// pool object. Playback is left to its Match3SoundComponent, so for a prefab without that
		/// component GetComponent returns null and the PlayAudio call throws.
		/// </summary>
		private void CreateAudio(GameObject audioObj)
		{
			var obj = TrashMan.spawn(audioObj, Vector3.zero, default(Quaternion));
			obj.transform.SetParent(transform);
			var component = obj.GetComponent<Match3SoundComponent>();
			component.PlayAudio();
		}
	}
}
