using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Selects random level buttons for a while, then clicks whichever one is left selected.
/// </summary>
public class RandomLevel : MonoBehaviour
{
    [SerializeField] private GameObject[] levels;

    [SerializeField] private float randomDuration; // the amount of time we want random to run
    [SerializeField] private float delayBetweenSwitching; // the amount of time we want the random to wait before switching to another button

    private Coroutine random; // the coroutine! 
    [SerializeField] private CanvasGroup buttons;

    // call this when you want to randomly select a button
    public void RandomlySelectOne()
    {
        // Blocks a second roll; random is never cleared, so the roll happens only once per
        // instance.
        if (random == null)
        {
            random = StartCoroutine(Select());
        }
    }

    // coroutine is here!
    private IEnumerator Select()
    {
        EventBus.Publish(new RandomLevelSelect());
        // for however long we want it to
        float time = 0;
        while (time <= randomDuration)
        {
            Debug.Log(time);
            // Select new random
            int newChoice = Random.Range(0, levels.Length);
            EventSystem.current.SetSelectedGameObject(levels[newChoice]);
            float switchTime = Time.time;
            yield return new WaitForSeconds(delayBetweenSwitching);
            time += Time.time - switchTime;
        }
        // publish rolled randomlevel
        Debug.Log("here" + EventSystem.current?.currentSelectedGameObject);
        // Throws if nothing is selected at the end, for example when levels is empty.
        EventSystem.current?.currentSelectedGameObject.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
    }
}
