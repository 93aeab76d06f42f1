/*
 * Holds the UI for an in-match team scoreboard, a panel comparing a tank's stats with another's,
 * and a tank selection list. TeamListDlg creates one InGameTeamListElement for each connected
 * human player. Each row subscribes to its player item's events, keeps its name, kills, deaths and
 * level texts current, moves itself between the own-team and enemy-team containers, and re-sorts
 * its siblings by kills. TankRoleParamsView draws four stat bars for CurrVehicle with difference
 * overlays against DiffVehicle. VehicleListElement spawns, spins and scales a tank model for each
 * vehicle record.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Core;
using UnityEngine.UI;
using MMO.Common;
using System.Linq;
using Models;

namespace UI
{
	public class TankRoleParamsView: MonoBehaviour
	{
		/// <summary>
		/// Each stat uses a group of five widgets: the base fill and value for CurrVehicle, two
		/// overlay fills of which UpdateDiff shows at most one, and a signed difference label.
		/// </summary>
		public Image m_rpHpFill;
		public Image m_rpHpFillAdd;
		public Image m_rpHpFillSub;
		public Text m_rpHpValue;
		public Text m_rpHpValueAdd;

		public Image m_rpSpeedFill;
		public Image m_rpSpeedFillAdd;
		public Image m_rpSpeedFillSub;
		public Text m_rpSpeedValue;
		public Text m_rpSpeedValueAdd;

		public Image m_rpAttackSpeedFill;
		public Image m_rpAttackSpeedFillAdd;
		public Image m_rpAttackSpeedFillSub;
		public Text m_rpAttackSpeedValue;
		public Text m_rpAttackSpeedValueAdd;

		public Image m_rpDamageFill;
		public Image m_rpDamageFillAdd;
		public Image m_rpDamageFillSub;
		public Text m_rpDamageValue;
		public Text m_rpDamageValueAdd;

		public Text m_bonusX;
		public Transform m_bonusView;

		public StaticData.vehicle CurrVehicle { get; set; }

		public StaticData.vehicle DiffVehicle { get; set; }

		private void Start()
		{
		}

		/// <summary>
		/// Shows the signed difference for one stat. fNormVal is DiffVehicle's value on the bar's
		/// 0..1 scale, and iVal is the current value minus the compared one. When iVal is positive,
		/// only fillSub and a green label show. When it is negative, only fillAdd and a red label
		/// show. When it is zero, all three widgets are hidden.
		/// </summary>
		private void UpdateDiff(Image fillAdd, Image fillSub, Text addText,
								float fNormVal, int iVal)
		{
			if (iVal > 0)
			{
				fillAdd.gameObject.SetActive(false);
				fillSub.gameObject.SetActive(true);
				addText.gameObject.SetActive(true);

				// Example: current speed 120 against 100 gives iVal 20 and fNormVal 0.5, so
				// fillSub gets 0.5 and the label reads +20.
				fillSub.fillAmount = 1.0f - fNormVal;
				addText.text = "+" + iVal.ToString();
				addText.color = Color.green;
			}
			else if (iVal < 0)
			{
				fillAdd.gameObject.SetActive(true);
				fillSub.gameObject.SetActive(false);
				addText.gameObject.SetActive(true);

				// Example: current damage 80 against 100 gives iVal -20 and fNormVal 0.5, so
				// fillAdd gets 0.5 and the label reads -20.
				fillAdd.fillAmount = fNormVal;
				addText.text = "-" + (-iVal).ToString();
				addText.color = Color.red;
			}
			else
			{
				fillAdd.gameObject.SetActive(false);
				fillSub.gameObject.SetActive(false);
				addText.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Reads from both CurrVehicle and DiffVehicle without a null check, so both must be
		/// assigned before the call. Hardness is scaled against 5000 and the other three stats
		/// against 200. Image clamps fill amounts to 0..1, so a hardness of 2500 fills half the bar
		/// and 6000 fills all of it.
		/// </summary>
		public void UpdateView()
		{
			m_rpHpFill.fillAmount = CurrVehicle.hardness.Value / 5000.0f;
			m_rpHpValue.text = CurrVehicle.hardness.Value.ToString();

			m_rpDamageFill.fillAmount = CurrVehicle.damage.Value / 200.0f;
			m_rpDamageValue.text = CurrVehicle.damage.Value.ToString();

			m_rpSpeedFill.fillAmount = CurrVehicle.speed.Value / 200.0f;
			m_rpSpeedValue.text = CurrVehicle.speed.Value.ToString();

			m_rpAttackSpeedFill.fillAmount = CurrVehicle.attackspeed.Value / 200.0f;
			m_rpAttackSpeedValue.text = CurrVehicle.attackspeed.Value.ToString();


			// Each difference is current minus compared, so a positive value means CurrVehicle has
			// the higher stat.
			int iDiffVehicleHardnessValue = CurrVehicle.hardness.Value - DiffVehicle.hardness.Value;
			int iDiffVehicleSpeedValue = CurrVehicle.speed.Value - DiffVehicle.speed.Value;
			int iDiffVehicleAttackSpeedValue = CurrVehicle.attackspeed.Value - DiffVehicle.attackspeed.Value;
			int iDiffVehicleDamage = CurrVehicle.damage.Value - DiffVehicle.damage.Value;
			// Each call passes the compared value with the same divisor as its base bar, so the
			// overlay and the base fill share one scale.
			UpdateDiff(m_rpHpFillAdd, m_rpHpFillSub, m_rpHpValueAdd,
					   DiffVehicle.hardness.Value / 5000.0f,
					   iDiffVehicleHardnessValue);

			UpdateDiff(m_rpSpeedFillAdd, m_rpSpeedFillSub, m_rpSpeedValueAdd,
					   DiffVehicle.speed.Value / 200.0f,
					   iDiffVehicleSpeedValue);

			UpdateDiff(m_rpAttackSpeedFillAdd, m_rpAttackSpeedFillSub,
					   m_rpAttackSpeedValueAdd, DiffVehicle.attackspeed.Value / 200.0f,
					   iDiffVehicleAttackSpeedValue);

			UpdateDiff(m_rpDamageFillAdd, m_rpDamageFillSub,
					   m_rpDamageValueAdd, DiffVehicle.damage.Value / 200.0f,
					   iDiffVehicleDamage);

			// gold_mult is nullable; without a value the whole bonus badge is hidden instead of
			// showing an empty multiplier.
			if (CurrVehicle.gold_mult != null)
			{
				m_bonusX.text = "x" + CurrVehicle.gold_mult.Value.ToString();
				m_bonusView.gameObject.SetActive(true);
			}
			else
			{
				m_bonusView.gameObject.SetActive(false);
			}
		}
	}


	/// <summary>
	/// One scoreboard row bound to a single player item. The item is set only through Init. The row
	/// destroys itself when the item is destroyed or belongs to a server AI user.
	/// </summary>
	public class InGameTeamListElement : MonoBehaviour
	{
		public Text m_name;
		public Text m_kills;
		public Text m_death;
		public Text m_level;
		private MMO.Client.Unity.Item m_item;

		private RectTransform m_myTeamList;
		private RectTransform m_enamyTeamList;

		/// <summary>
		/// Cached here so that sibling rows can be sorted by it without casting their items.
		/// </summary>
		public int Kills { get; private set; }


		/// <summary>
		/// Also called directly from Init. Before Init, m_item is null and nothing is filled; items
		/// that are not AvatarItem leave the texts untouched.
		/// </summary>
		private void OnEnable()
		{
			if (m_item == null)
				return;

			MMO.Client.Unity.Items.AvatarItem avatarItem = m_item as MMO.Client.Unity.Items.AvatarItem;
			if (avatarItem != null)
			{
				m_name.text = Game.Instance.LocalizeString(m_item.Name);
				Kills = avatarItem.KillsStats;
				m_kills.text = avatarItem.KillsStats.ToString();
				m_death.text = avatarItem.DeathStats.ToString();
				m_level.text = Game.Xp2LevelName(avatarItem.Xp);
			}
		}

		/// <summary>
		/// Removes the handlers added in Init, but only while Game.Instance.Rules is non-null. When
		/// OnItemDestroy has already cleared m_item, only the team handler is removed.
		/// </summary>
		private void OnDestroy()
		{
			if (Game.Instance.Rules != null)
			{
				Game.Instance.Rules.onChangeLocalPlayerTeam -= OnLocalPlayerChangeTeam;
				if (m_item != null)
				{
					m_item.OnDestroy -= OnItemDestroy;
					m_item.PropertyChanged -= OnPropChanged;
					m_item.SetProperty -= OnSetProperty;
				}
			}
		}

		/// <summary>
		/// Call once, right after instantiation: it subscribes to the item's events, fills the
		/// texts through OnEnable and hooks the team-change event. The row is placed into a team
		/// list here only if the local player's item already exists. Otherwise it waits for
		/// onChangeLocalPlayerTeam or a change of its own item's team property.
		/// </summary>
		public void Init(MMO.Client.Unity.Item item, RectTransform myTeam, RectTransform enamyTeam)
		{
			m_item = item;

			m_item.OnDestroy += OnItemDestroy;
			m_item.PropertyChanged += OnPropChanged;
			m_item.SetProperty += OnSetProperty;

			m_myTeamList = myTeam;
			m_enamyTeamList = enamyTeam;
			OnEnable();
			Game.Instance.Rules.onChangeLocalPlayerTeam += OnLocalPlayerChangeTeam;
			if (Game.Instance.Rules.LocalPlayer != null &&
				Game.Instance.Rules.LocalPlayer.Item != null)
			{
				OnLocalPlayerChangeTeam();
			}
		}

		/// <summary>
		/// Runs when the item has a property set; a server AI user's row is removed so the list
		/// only holds human players.
		/// </summary>
		private void OnSetProperty(MMO.Client.Unity.Item obj)
		{
			if (obj.IsServerAiUser)
			{
				Destroy(gameObject);
				return;
			}
		}

		/// <summary>
		/// Dispatches on the changed property's name and refreshes only the affected text. val is
		/// not read; values come from the item itself. The Xp, deaths and kills branches rely on
		/// m_item being an AvatarItem.
		/// </summary>
		private void OnPropChanged(MMO.Client.Unity.Item item, string name, object val)
		{
			if (ItemPropertiesName.Xp == name)
			{
				MMO.Client.Unity.Items.AvatarItem avatarItem = m_item as MMO.Client.Unity.Items.AvatarItem;
				m_level.text = Game.Xp2LevelName(avatarItem.Xp);
			}
			else if (ItemPropertiesName.Name == name)
			{
				m_name.text = Game.Instance.LocalizeString(m_item.Name);
			}
			else if (MMO.Common.World.Rules.CTF.Property_ItemDeads == name)
			{
				MMO.Client.Unity.Items.AvatarItem avatarItem = m_item as MMO.Client.Unity.Items.AvatarItem;
				m_death.text = avatarItem.DeathStats.ToString();
			}
			else if (MMO.Common.World.Rules.CTF.Property_ItemTeam == name)
			{
				// A change of this player's team re-runs placement, so the row moves to the
				// matching list.
				OnLocalPlayerChangeTeam();
			}
			else if (MMO.Common.World.Rules.CTF.Property_ItemKills == name)
			{
				MMO.Client.Unity.Items.AvatarItem avatarItem = m_item as MMO.Client.Unity.Items.AvatarItem;
				Kills = avatarItem.KillsStats;
				m_kills.text = avatarItem.KillsStats.ToString();


				// After a kills change, all active rows under the current parent are reordered
				// with the highest kills first. The sort keys are 10000 - Kills: kills 3, 7 and 5
				// give keys 9997, 9993 and 9995, so the sibling order becomes 7, 5, 3. OrderBy is
				// stable, so rows with equal kills keep their relative order.
				int iSwitchIndex = 0;
				InGameTeamListElement[] rows =
					transform.parent.GetComponentsInChildren<InGameTeamListElement>();
				foreach (var row in rows.OrderBy((el)=>10000-el.Kills))
				{
					row.transform.SetSiblingIndex(iSwitchIndex);
					iSwitchIndex++;

				}
			}
			else if (ItemPropertiesName.ServerAi == name)
			{
				Destroy(gameObject);

			}
		}

		/// <summary>
		/// Puts the row under m_myTeamList when the map has no enemy team or the item's team
		/// matches the local player's; otherwise it goes under m_enamyTeamList. Needs
		/// Rules.LocalPlayer.Item to be non-null when an enemy team exists. SetParent with false
		/// keeps local position, rotation and scale instead of preserving world placement.
		/// </summary>
		public void OnLocalPlayerChangeTeam()
		{
			// Если на карте есть две команды
			if (Game.Instance.Rules.HaveEnamyTeam)
			{
				if (m_item.Team == Game.Instance.Rules.LocalPlayer.Item.Team)
				{
					this.transform.SetParent(m_myTeamList, false);
				}
				else
				{
					this.transform.SetParent(m_enamyTeamList, false);
				}
			}
			else
			{
				this.transform.SetParent(m_myTeamList, false);
			}
		}

		/// <summary>
		/// Clears m_item first so that OnEnable and OnDestroy skip item work, then destroys the row
		/// through EntryPoint.AppEntry with no delay.
		/// </summary>
		private void OnItemDestroy(MMO.Client.Unity.Item item)
		{
			m_item = null;
			EntryPoint.AppEntry.DestroyGameObject(gameObject, 0.0f);
		}
	}

	public class TeamListDlg : MonoBehaviour
	{
		public CanvasGroup m_group;
		public RectTransform m_myTeamList;
		public RectTransform m_enamyTeamList;
		public InGameTeamListElement m_elementPref;

		public RectTransform m_enamyTeam;

		void Start()
		{
		}

		private void OnDestroy()
		{
		}

		/// <summary>
		/// Creates a row only for human players. The row is instantiated without a parent, and Init
		/// moves it into one of the team lists.
		/// </summary>
		public void OnConnectPlayer(MMO.Client.Unity.Item item)
		{
			if (item.IsServerAiUser)
				return;

			InGameTeamListElement el = Object.Instantiate(m_elementPref);
			el.Init(item, m_myTeamList, m_enamyTeamList);
		}

		/// <summary>
		/// The object must be active before StartCoroutine, so showing activates it first. When
		/// hiding, the coroutine deactivates it at the end. A fade still running is stopped first.
		/// </summary>
		public void Show(bool bShow)
		{
			if (bShow)
			{
				gameObject.SetActive (true);
			}

			// Re-evaluated on every call, so the enemy panel follows HaveEnamyTeam as it is at the
			// time of showing or hiding.
			m_enamyTeam.gameObject.SetActive(Game.Instance.Rules.HaveEnamyTeam);
			StopAllCoroutines();
			StartCoroutine(AnimateShow(bShow));
			// Finds only active rows under the dialog and re-places each one, so the team split
			// matches the local player's current team.
			InGameTeamListElement[] rows = transform.GetComponentsInChildren<InGameTeamListElement>();
			foreach (var row in rows)
			{
				row.OnLocalPlayerChangeTeam();
			}
		}

		/// <summary>
		/// Steps alpha by 0.1 every 0.05 seconds, waiting before the first step. Showing from alpha
		/// 0 stops near 0.9 after about nine steps, roughly half a second, then snaps alpha to 1.
		/// Hiding from 1 stops at or below 0.1 and deactivates the object with alpha still low, so
		/// the next show fades in from there.
		/// </summary>
		private IEnumerator AnimateShow(bool bShow)
		{
			while (true)
			{
				yield return new WaitForSeconds(0.05f);
				if (bShow)
				{
					m_group.alpha += 0.1f;
					if (m_group.alpha >= 0.9f)
					{
						break;
					}
				}
				else
				{
					m_group.alpha -= 0.1f;
					if (m_group.alpha <= 0.1f)
						break;
				}
			}

			if (bShow)
			{
				m_group.alpha = 1.0f;
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
	}

	public class Top10 : MonoBehaviour
	{
		public Text[] m_names;
		public Text[] m_points;

		void Start()
		{
		}

		void Update()
		{
		}
	}
	public class VehicleList : MonoBehaviour
	{
		public RectTransform m_content;
		public VehicleListElement m_elementPrefab;
		public SelectCharacterScreen m_root;
		public Button m_startBtn;
		public Button m_buyBtn;
		public Text m_tankPrice;
		public Transform m_processingScreen;
		public Material m_disableMat;
		public ScrollRect m_rect;

		public Transform m_buyMoneyDlgPref;
		public Button m_readyBtn;
		public Button m_notReadyBtn;
		public Button m_startGroupBtn;
		public Transform m_ready;

		public Image m_rpHpFill;
		public Text m_rpHpValue;


		public Image m_rpSpeedFill;
		public Text m_rpSpeedValue;

		public Image m_rpAttackSpeedFill;
		public Text m_rpAttackSpeedValue;

		public Image m_rpDamageFill;
		public Text m_rpDamageValue;

		public Transform m_messagesView;

		
		private VehicleListElement m_currentSelected;
		private AudioSource m_audio;
		private List<VehicleListElement> m_arList = new List<VehicleListElement>();
	}

	public class VehicleListElement : MonoBehaviour
	{
		public Transform m_viewPivot;
		public Button m_startBtn;
		public Transform m_firstElement;
		public Transform m_endElement;
		private LevelObjects.TankView m_view;

		private bool m_bIsActive;

		private VehicleList m_owner;
		private bool m_bIsSelected;

		public StaticData.vehicle Record { get; private set; }

		public bool IsActive
		{
			get
			{
				return m_bIsActive;
			}

			set
			{
				m_bIsActive = value;
			}
		}

		public Button StartBtn
		{
			get
			{
				return m_startBtn;
			}
		}

		public Vector3 ViewPos
		{
			get
			{
				return m_viewPivot.position;
			}
		}

		/// <summary>
		/// Spawns the tank model under the pivot's parent with particles off. The element is marked
		/// active when any entry in Reseption.RcClient.Instance.Rc.Items has the same vehicle_id;
		/// the loop stops at the first match.
		/// </summary>
		public void Init(StaticData.vehicle record, VehicleList owner)
		{
			m_owner = owner;
			Record = record;

			m_view = LevelObjects.Factory.Instance.InstanceTankView(Record.id.Value, m_viewPivot.parent);
			m_view.EnableParticles(false);

			foreach (var cur in Reseption.RcClient.Instance.Rc.Items)
			{
				if (cur.vehicle_id.Value == record.id.Value)
				{ 
					m_bIsActive = true;
					break;
				}
			}
		}

		public void SetSelected(bool bSelected)
		{
			
			m_bIsSelected = bSelected;
		}

		void Start()
		{
		}

		/// <summary>
		/// Runs after all Update calls, so the placement set here takes precedence over positions
		/// set earlier in the frame.
		/// </summary>
		void LateUpdate()
		{
			if (m_view == null)
			{
				return;
			}

			if (m_bIsActive)
			{
				// Turns the model about its local Y axis at 35 degrees per second, independent of
				// frame rate.
				m_view.transform.localRotation = m_view.transform.localRotation * Quaternion.Euler(0, 35 * Time.deltaTime, 0);
			}

			if (!m_bIsSelected)
			{
				// Lerp with deltaTime times a rate eases the scale toward its target. At 60 frames
				// per second, 20/60 closes about a third of the gap each frame, while the selected
				// branch's rate of 6 closes a tenth. Lerp clamps t at 1, so long frames snap to
				// the target. The unselected model sits one unit below the pivot's parent.
				m_view.transform.localScale = Vector3.Lerp(m_view.transform.localScale, new Vector3(70, 70, 70), Time.deltaTime * 20);
				m_view.transform.position = m_viewPivot.parent.position + new Vector3(0, -1, 0);
			}
			else
			{
				m_view.transform.localScale = Vector3.Lerp(m_view.transform.localScale, new Vector3(120, 120, 120), Time.deltaTime * 6);
				// A selected model is moved to a fixed world offset from the main camera: 2 units
				// down and 18 along world Z, not along the camera's own forward axis.
				m_view.transform.position = Camera.main.transform.position + new Vector3(0, -2, 18);
			}
		}
	}
}
