/*
 * Builds UI components in a test scene with Add and Wire, starts them with Play, then drives them
 * directly or by advancing EngineLoop frames and asserts what they show. The cases cover the
 * colour picker, the tank parameter comparison, vehicle list elements reacting to selection, and
 * LocalizedText switching language.
 */
using System.Linq;
using LevelObjects;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ViewTests : SceneTest
{
    [Fact]
    public void ChangeColor_SlidersSetColour_Labels0To255_OpaqueSwatch_FixedHalfAlphaWithoutSlider()
    {
        var picker = Wire(Add<ChangeColor>());
        Play();
        picker.m_changeR.value = 1.0f;
        picker.m_changeG.value = 0.5f;
        picker.m_changeB.value = 0.25f;
        picker.m_changeA.value = 0.2f;
        EngineLoop.RunFrame(0.05f);
        // Labels truncate slider value times 255: 0.5 gives 127.5, shown as 127; 0.25 gives 63.75,
        // shown as 63; 0.2 gives 51.
        Assert.Equal(new[] { "255", "127", "63", "51" }, new[] { picker.m_valueR, picker.m_valueG, picker.m_valueB, picker.m_valueA }.Select(t => t.text));
        Assert.Equal(new Color(1.0f, 0.5f, 0.25f, 0.2f), picker.CurrColor);
        // The swatch is drawn opaque even though the picked alpha is 0.2.
        Assert.Equal(new Color(1.0f, 0.5f, 0.25f, 1.0f), picker.m_valueView.color);

        // With no alpha slider, the colour falls back to alpha 0.5 on the next frame.
        picker.m_changeA = null;
        EngineLoop.RunFrame(0.05f);
        Assert.Equal(0.5f, picker.CurrColor.a);
    }

    [Fact]
    public void TankRoleParams_BarsAndSignedDifferences_BonusOnlyWithGoldMult()
    {
        var view = Wire(Add<TankRoleParamsView>());
        Play();
        // Vehicle 1 is compared against vehicle 0. The expected numbers fit a 5000 scale: 4000
        // fills 0.8, and the compared 2500 (4000 minus 1500) fills 0.5.
        view.CurrVehicle = StaticDb.Instance.vehicle[1];
        view.DiffVehicle = StaticDb.Instance.vehicle[0];
        view.UpdateView();

        Assert.Equal(0.8f, view.m_rpHpFill.fillAmount);
        Assert.Equal("4000", view.m_rpHpValue.text);
        Assert.Equal("+1500", view.m_rpHpValueAdd.text);
        Assert.Equal(Color.green, view.m_rpHpValueAdd.color);
        // Higher current HP gives green "+" text with only the Sub fill active. The lower speed
        // below gives red "-" text with only the Add fill active.
        Assert.True(view.m_rpHpFillSub.gameObject.activeSelf && !view.m_rpHpFillAdd.gameObject.activeSelf);
        Assert.Equal(0.5f, view.m_rpHpFillSub.fillAmount);
        Assert.Equal("-50", view.m_rpSpeedValueAdd.text);
        Assert.Equal(Color.red, view.m_rpSpeedValueAdd.color);
        Assert.True(view.m_rpSpeedFillAdd.gameObject.activeSelf && !view.m_rpSpeedFillSub.gameObject.activeSelf);
        Assert.Equal(0.6f, view.m_rpSpeedFillAdd.fillAmount);
        // The x1.5 bonus badge is shown while vehicle 1 is current.
        Assert.Equal("x1.5", view.m_bonusX.text);
        Assert.True(view.m_bonusView.gameObject.activeSelf);

        // Comparing vehicle 0 with itself hides every damage difference widget, and the bonus
        // badge is hidden for vehicle 0.
        view.CurrVehicle = StaticDb.Instance.vehicle[0];
        view.UpdateView();
        Assert.False(view.m_rpDamageValueAdd.gameObject.activeSelf || view.m_rpDamageFillAdd.gameObject.activeSelf || view.m_rpDamageFillSub.gameObject.activeSelf);
        Assert.False(view.m_bonusView.gameObject.activeSelf);
    }

    [Fact]
    public void VehicleListElement_ShowsMech_OwnedTurns_SelectedGrowsTowardCamera()
    {
        StartApp();
        Factory();
        // The camera sits 10 units above the origin, and the positions asserted below are measured
        // with it in the scene.
        Add<Camera>().transform.position = new Vector3(0, 10, 0);
        var owned = Wire(Add<VehicleListElement>());
        var other = Wire(Add<VehicleListElement>());
        Play();
        // StartApp's account holds vehicles 0 and 1, so vehicle 1 is owned and vehicle 3 is not.
        // The second argument is null.
        owned.Init(StaticDb.Instance.vehicle[1], null);
        other.Init(StaticDb.Instance.vehicle[3], null);
        var ownedView = owned.GetComponentInChildren<TankView>();
        var otherView = other.GetComponentInChildren<TankView>();
        // Particles on the owned tank are hidden before any selection.
        Assert.False(ownedView.m_particles.gameObject.activeSelf);

        owned.SetSelected(true);
        EngineLoop.RunFrame(0.05f);
        // After one 0.05 s frame the selected tank has turned 1.75 degrees (1.75 / 0.05 = 35
        // degrees per second), while the unselected one keeps the identity rotation.
        Assert.Equal(1.75f, ownedView.transform.localRotation.eulerAngles.y, 3);
        Assert.Equal(Quaternion.identity, otherView.transform.localRotation);
        // The selected view moves to (0, 8, 18) with scale 36.7, while the unselected one stays at
        // (0, -1, 0) with scale 70.
        Assert.Equal(36.7f, ownedView.transform.localScale.x, 3);
        Assert.Equal(new Vector3(0, 8, 18), ownedView.transform.position);
        Assert.Equal(70.0f, otherView.transform.localScale.x, 3);
        Assert.Equal(new Vector3(0, -1, 0), otherView.transform.position);
    }

    [Fact]
    public void LocalizedText_ShowsKeyText_LanguageSwitchesLiveOnes_AndIsSaved()
    {
        // Starts from English so the first assertions do not depend on a language saved by an
        // earlier run.
        LocalizedText.SelectLanguage(ELanguage.EN);
        var label = Add<LocalizedText>();
        label.m_strKey = "MENU.PLAY";
        var text = label.gameObject.AddComponent<Text>();
        // The dropdown options hold keys. A LocalizedText on the same object replaces them with
        // translated text and keeps the selected index.
        var dropdown = Add<LocalizedText>().gameObject.AddComponent<Dropdown>();
        dropdown.options.Add(new Dropdown.OptionData("MENU.LANGUAGE_EN"));
        dropdown.options.Add(new Dropdown.OptionData("MENU.LANGUAGE_RU"));
        dropdown.value = 1;
        Play();
        Assert.Equal("Play", text.text);
        Assert.Equal(new[] { "English", "Russian" }, dropdown.options.Select(o => o.text));
        Assert.Equal(1, dropdown.value);

        // Switching language updates active components at once and stores the choice under the
        // "language" PlayerPrefs key.
        LocalizedText.SelectLanguage(ELanguage.RU);
        Assert.Equal("Играть", text.text);
        Assert.Equal(new[] { "Английский", "Русский" }, dropdown.options.Select(o => o.text));
        Assert.Equal((int)ELanguage.RU, PlayerPrefs.GetInt("language"));

        // A deactivated label keeps its old text, though GetText already answers in the newly
        // selected language.
        label.gameObject.SetActive(false);
        LocalizedText.SelectLanguage(ELanguage.PL);
        Assert.Equal("Играть", text.text);
        Assert.Equal("Graj", LocalizedText.GetText("MENU.PLAY"));
    }
}
