/*
 * Plain holder for a world story number, its title and its text.
 */
using UnityEngine;

public class DataFormWorldStory
{
	public int worldStoryNo;
	public string storyTitle;
	public string storyText;
}
