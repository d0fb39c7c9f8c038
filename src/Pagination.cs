/*
 * Draws a row of page dots and reports when the last page is reached. Start sizes the grid cells
 * from the screen width. Initialize creates one dot per page, and Select swaps sprites between the
 * old and new dot.
 */
using UnityEngine;
using UnityEngine.UI;

public class Pagination : MonoBehaviour 
{
	public delegate void OnLastPage(int page);
	public OnLastPage onLastPage;
	
	public GameObject prefab;
	public Material color;
	
	Image[] _nav;
	int    _currentSelected;
	
	
	void Start()
	{
		GridLayoutGroup grid = GetComponent<GridLayoutGroup>();
		// Cells are 1.3% of the screen width and spacing is 0.4%; at a width of 1920, that is
		// 24.96 and 7.68.
		float w = Screen.currentResolution.width * .013f;
		float m = Screen.currentResolution.width * .004f;
		
		grid.cellSize = new Vector2(w, w);  
		grid.spacing = new Vector2(m, m); 
	}
	
	public void Initialize(int size, int defaultSelect)
	{
		_nav = new Image[size];
		
		for (int i = 0; i < size; i++)
		{
			GameObject g = Instantiate(prefab);
			g.transform.SetParent(transform);
			_nav[i] = g.GetComponent<Image>();

			_nav[i].material = color;
		}
		
		// Starting at -1 makes sure Select's equality check cannot skip the first selection,
		// including id 0.
		_currentSelected = -1;	
		Select(defaultSelect);
	}
	
	public void Select(int id)
	{
		if (_currentSelected == id)
			return;
		
		Sprite sprite = null;

		// Only the old dot is reset; an out-of-range id still becomes current but highlights
		// nothing, and is skipped here on the next Select.
		if (_currentSelected >= 0 && _currentSelected < _nav.Length)
		{
			HelperAtlas.instance.AllSprites.TryGetValue("nav-default", out sprite);
			_nav[_currentSelected].sprite = sprite;
		}
		
		if (id >= 0 && id < _nav.Length) 
		{
			HelperAtlas.instance.AllSprites.TryGetValue("nav-selected", out sprite);
			_nav[id].sprite = sprite;
		}
		
		_currentSelected = id;
		
		// The callback is cleared after it fires, so it runs once; reaching the last page again
		// stays silent until someone subscribes again.
		if (id == _nav.Length-1 && onLastPage != null)
		{
			onLastPage(id);
			onLastPage = null;
		}
				
	}
}
