// The language panel (DynamicLocalization, PL/EN toggles) and a few localized things on the UI root.
using UnityEngine;

public static partial class Scenes {
  static partial void LanguageUI(GameObject uiRoot) {
    Transform ui = uiRoot.transform;
    GameObject panel = Make("Language", ui, UILayer);
    var loc = panel.AddComponent<DynamicLocalization>();
    // The order is English first, then Polish, both loaded as TextAssets from Resources.
    loc.languages = new[] {
      (TextAsset) Resources.Load("English", typeof(TextAsset)), (TextAsset) Resources.Load("Polish", typeof(TextAsset))
    };
    panel.AddComponent<DynamicLanguageSelection>();
    // The toggle names come from the languageToggles option, "PL,EN" by default; every toggle
    // shares group 1.
    foreach (string name in Option("languageToggles", "PL,EN").Split(',')) Add<UIToggle>(name, panel.transform, UILayer).group = 1;

    var label = Add<UILabel>("LanguageLabel", panel.transform, UILayer);
    label.gameObject.AddComponent<UIDynamicLocalize>().key = "Language";
    var hub = Add<UILabel>("HubLabel", ui, UILayer);
    hub.text = "Hub";
    // This UIDynamicLocalize gets no key; the label starts with the text "Hub".
    hub.gameObject.AddComponent<UIDynamicLocalize>();
    Add<UISprite>("Flag", panel.transform, UILayer).gameObject.AddComponent<UIDynamicLocalize>().key = "LanguageFlag";

    // The title texture has one texture per language, named title_pl and title_en.
    var title = Add<UITexture>("TitleImage", ui, UILayer).gameObject.AddComponent<LocalizeUITexture>();
    title.PL = new Texture2D(1, 1) { name = "title_pl" };
    title.EN = new Texture2D(1, 1) { name = "title_en" };
    // A 3D renderer outside the UI root: it follows DynamicLocalization.onLocalize, not the UI broadcast.
    var sign = Add<Renderer>("Sign").gameObject.AddComponent<LocalizedMaterial>();
    // Like the title, the sign has a Polish and an English variant, here as materials.
    sign.PL = new Material("sign_pl");
    sign.EN = new Material("sign_en");
    Add<OpenUrlOnClick>("Website", ui, UILayer).url = "WebsiteUrl";
  }
}
