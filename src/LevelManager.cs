/*
 * Drives level flow with coroutines. On start it unloads every loaded scene except the one named
 * Managers, then additively loads the current level with its UI, camera and player scenes behind a
 * black load screen. Reload unloads the level and player scenes and loads them again at the same
 * or the next index, and goes to the main menu once the index reaches the level count.
 * C_LoadScenes sets and clears the m_Loading flag, and its callers poll that flag to keep the
 * screen black until loading is done.
 */
using System.Collections;
using System.Collections.Generic;
using GARDAVEL.Helper;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelManager : MonoSingleton<LevelManager>
{
    #region References
    [SerializeField] private Image m_LoadScreen;
    /// <summary>
    /// Number appended to "Level" to form the level scene name; C_Reload increments it when moving
    /// to the next level.
    /// </summary>
    [SerializeField] private int m_LevelIndex;
    [SerializeField] private int m_LevelCount;

    public Level m_CurrentLevel;

    #endregion

    #region Props
    /// <summary>
    /// True from the start of C_LoadScenes until every requested scene has passed the progress
    /// threshold.
    /// </summary>
    private bool m_Loading;
    #endregion

    protected override void Awake()
    {
        base.Awake();
    }

    private void Start()
    {
        var loadedScenes = SceneManager.sceneCount;

        var toClose = new List<string>();
        for (var i = 0; i < loadedScenes; i++)
            if (SceneManager.GetSceneAt(i).name != "Managers")
                toClose.Add(SceneManager.GetSceneAt(i).name); // close non-managers layer scenes

        StartCoroutine(C_CloseScenes(toClose.ToArray()));

        StartCoroutine(C_NewGame());
    }

    private IEnumerator C_NewGame()
    {
        m_LoadScreen.gameObject.SetActive(true);
        m_LoadScreen.color = Color.black;
        // Two frame waits let the black screen appear before any scene starts loading.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        // load the first level
        StartCoroutine(C_LoadScenes("Level" + m_LevelIndex, "GameUI", "Camera", "Player"));
        yield return new WaitWhile(() => m_Loading);
        yield return new WaitForEndOfFrame();
        m_LoadScreen.color = Color.clear;
        m_LoadScreen.gameObject.SetActive(false);
    }

    public void Reload(bool nextLevel)
    {
        StartCoroutine(C_Reload(nextLevel));
    }

    private IEnumerator C_Reload(bool nextLevel)
    {
        m_LoadScreen.gameObject.SetActive(true);
        m_LoadScreen.color = Color.black;

        Dustbin.Instance.LevelCleanUp();

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        StartCoroutine(C_CloseScenes("Level" + m_LevelIndex, "Player"));

        yield return new WaitForEndOfFrame();

        if (nextLevel)
        {
            m_LevelIndex++;
            // For example, with a count of 3, finishing index 2 makes the index 3, which is not
            // below the count, so the main menu loads instead.
            if (m_LevelIndex >= m_LevelCount)
                EndGame();
            else
                StartCoroutine(C_LoadScenes("Level" + m_LevelIndex, "Player"));
        }
        else
        {
            StartCoroutine(C_LoadScenes("Level" + m_LevelIndex, "Player"));
        }

        yield return new WaitWhile(() => m_Loading);
        yield return new WaitForEndOfFrame();

        m_LoadScreen.color = Color.clear;
        m_LoadScreen.gameObject.SetActive(false);
    }

    public void EndGame()
    {
        SceneManager.LoadScene("MainMenu");
    }

    private IEnumerator C_CloseScenes(params string[] sceneNames)
    {
        for (var i = 0; i < sceneNames.Length; i++)
        {
            SceneManager.UnloadSceneAsync(sceneNames[i]);
            yield return new WaitForEndOfFrame();
        }
    }

    private IEnumerator C_LoadScenes(params string[] sceneNames)
    {
        m_Loading = true;

        var asyncOperations = new AsyncOperation[sceneNames.Length];

        for (var i = 0; i < sceneNames.Length; i++)
            asyncOperations[i] = SceneManager.LoadSceneAsync(sceneNames[i], LoadSceneMode.Additive);

        // The lambda reads i while the loop is paused on that iteration, so each wait checks its
        // own operation.
        for (var i = 0; i < sceneNames.Length; i++)
            yield return new WaitWhile(() => asyncOperations[i].progress < 0.89f);

        yield return new WaitForEndOfFrame();

        m_Loading = false;
    }
}
