/*
 * Drives the weapon bar and the ammo bar. Guns call UnlockGun to show their sprite, EquipGun to
 * enlarge the selected slot, and AmmoCount after each change to stretch the ammo bar between empty
 * and the size it had at Awake.
 */
using GARDAVEL.Helper;
using UnityEngine;
using UnityEngine.UI;

public class GameUI : MonoSingleton<GameUI>
{
    /// <summary>
    /// m_Weapons needs at least this many entries, each with a child named "Gun" that holds an
    /// Image.
    /// </summary>
    private const int m_GunCount = 4;

    [SerializeField] GameObject[] m_Weapons;
    RectTransform[] m_WeaponTransform;
    Image[] m_WeaponImages;
    [SerializeField] RectTransform m_AmmoBar;
    Vector2 m_AmmoBarPos;

    protected override void Awake()
    {
        base.Awake();

        m_WeaponTransform = new RectTransform[m_GunCount];
        m_WeaponImages = new Image[m_GunCount];
        for (int i = 0; i < m_GunCount; ++i)
        {
            m_WeaponTransform[i] = m_Weapons[i].GetComponent<RectTransform>();
            m_WeaponImages[i] = m_Weapons[i].transform.Find("Gun").GetComponent<Image>();
        }

        // The starting left offset is taken as the full-ammo position.
        m_AmmoBarPos = m_AmmoBar.offsetMin;
    }

    public void UnlockGun(int index, Sprite sprite)
    {
        m_WeaponImages[index].sprite = sprite;
    }

    public void EquipGun(int index)
    {
        for (int i = 0; i < m_GunCount; ++i)
        {
            if (index == i)
            {
                m_WeaponTransform[i].localScale = new Vector2(1.5f, 1.5f);
            }
            else
            {
                m_WeaponTransform[i].localScale = new Vector2(1f, 1f);
            }
        }
    }

    public void AmmoCount(int current, int max)
    {
        // Moves only the left edge. For example, 5 of 10 rounds puts offsetMin.x halfway between 0
        // and the stored x, while y stays fixed.
        m_AmmoBar.offsetMin = Vector2.Lerp(new Vector2(0, m_AmmoBarPos.y), m_AmmoBarPos, (float)current / max);
    }
}
