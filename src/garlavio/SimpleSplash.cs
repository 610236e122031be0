/*
 * Minimal splash for SceneManager's startup. It has no intro delay. While loading, it reads each
 * setting's Instance and instantiates the configured prefabs. Its out animation waits one second
 * before SceneManager destroys the splash.
 */
using UnityEngine;
using UnityEngine.UI;

namespace garlavio
{
    public class SimpleSplash : SplashScreen
    {
        Image Background;
        [SerializeField] GameObject[] dataGameObjects;

        void Start()
        {
            Background = GetComponent<Image>();
        }

        public override float OnAnimationIn()
        {
            return 0f;
        }

        public override void OnLoading()
        {
            base.OnLoading();
			
            // Add your 1st point: Tiền load setting, heavy setting,...
            var AS = AppSetting.Instance;
            var chrS = CharacterSetting.Instance;
            var CMS = CMSetting.Instance;
            var ENS = EnemySetting.Instance;
            var sceS = SceneSetting.Instance;
            var waS = WaveSetting.Instance;

            // Instantiated without a parent, at scene root, so these objects are not destroyed
            // with the splash.
            for (var i = 0; i< dataGameObjects.Length; i++) { Instantiate(dataGameObjects[i]);}
            
        }

        public override float OnAnimationOut()
        {
            return 1f;
        }
    }
}
