/*
 * Finds every Character in the scene, starts the Walk animation and zeroes each Layer offset.
 * After that, every frame it moves each character along world z toward 1000 at its MoveSpeed,
 * keeping x and y unchanged.
 */
using UnityEngine;

public class CharacterMoveTest : MonoBehaviour
{
    private CharacterBase[] characters;

    // Use this for initialization
    void Start()
    {
        characters = FindObjectsOfType<Character>();
        foreach(var character in characters )
        {
            character.PlayAnim("Walk");
            character.transform.Find("Layer").localPosition = Vector3.zero;
        }
    }

    // Update is called once per frame
    void Update()
    {
        foreach(var character in characters )
        {
            // MoveTowards never overshoots, so each character stops exactly at z = 1000.
            character.transform.position = Vector3.MoveTowards(character.transform.position, new Vector3(character.transform.position.x, character.transform.position.y, 1000), character.MoveSpeed * Time.deltaTime);
        }
    }
}
