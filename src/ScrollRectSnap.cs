/*
 * Keeps a horizontal strip of page objects snapped to whichever page sits nearest a center marker,
 * easing the panel toward it each frame unless a drag is in progress. InitWithComponents must run
 * first, because it fills the distance arrays and the page spacing that Update reads. Update finds
 * the nearest page, and in loop mode moves pages that drift too far off one side to the other end.
 * MoveToComponentId switches on a short auto mode so a chosen page is not overridden by the
 * nearest-page search, and the optional pagination is told the selected index.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollRectSnap : MonoBehaviour {
    public RectTransform panel;
    public RectTransform center;
    public Pagination pagination;

    public bool loop;
    public float speed = 3f;

    private GameObject[] _components;
    private int _componentLength;
    private float[] _distance;
    private float[] _distReposition;
    private bool _dragging;

    private int _componentDistance;
    private int _minComponentNum;

    private bool _isAutoMode;
    private Vector3 _startPos;
    private Vector3 _direction;
    private bool _directionChosen;
    private bool _isGoingLeft;
    private bool _isPressing;

    /// <summary>
    /// The spacing comes from the first two pages' anchored x, so at least two pages are needed and
    /// all pages are assumed to be evenly spaced.
    /// </summary>
    public void InitWithComponents(GameObject[] components) {
        _components = components;
        _componentLength = components.Length;
        _distance = new float[_componentLength];
        _distReposition = new float[_componentLength];

        _componentDistance = (int)Mathf.Abs(components[1].GetComponent<RectTransform>().anchoredPosition.x - components[0].GetComponent<RectTransform>().anchoredPosition.x);

        if (pagination) {
            pagination.Initialize(_componentLength, 0);
        }
    }

    void Update() {
        GetDirection();
        if(!_isAutoMode) {
            for(int i = 0; i < _components.Length; i++) {
                if (loop) {
                    // The value is positive when the page lies left of the center marker, so the
                    // sign tells which end the page should wrap to.
                    _distReposition[i] = center.GetComponent<RectTransform>().position.x - _components[i].GetComponent<RectTransform>().position.x;
                    _distance[i] = Mathf.Abs(_distReposition[i]);

                    // A page this far left moves right by the whole strip length; with 4 pages, a
                    // spacing of 1080 and a 1080-pixel screen, the threshold is 3*1080-10=3230 and
                    // the page shifts by 4320.
                    if (_distReposition[i] > (_componentLength - 1) * Screen.width - 10) {
                        float curX = _components[i].GetComponent<RectTransform>().anchoredPosition.x;
                        float curY = _components[i].GetComponent<RectTransform>().anchoredPosition.y;
                        Vector2 newAnchoredPos = new Vector2(curX + (_componentLength * _componentDistance), curY);
                        _components[i].GetComponent<RectTransform>().anchoredPosition = newAnchoredPos;
                    }

                    // The mirror case: a page far to the right moves left by the strip length so
                    // the loop never runs out of pages.
                    if (_distReposition[i] < -(_componentLength - 1) * Screen.width + 10) {
                        float curX = _components[i].GetComponent<RectTransform>().anchoredPosition.x;
                        float curY = _components[i].GetComponent<RectTransform>().anchoredPosition.y;
                        Vector2 newAnchoredPos = new Vector2(curX - (_componentLength * _componentDistance), curY);
                        _components[i].GetComponent<RectTransform>().anchoredPosition = newAnchoredPos;
                    }
                }
                else {
                    if (gameObject.name == "shop_panel_shopScroll") {
                        _distance[i] = Mathf.Abs(center.transform.position.x - _components[i].transform.position.x);
                    }
                    else {
                        _distance[i] = Mathf.Abs(center.transform.position.x - _components[i].transform.position.x);
                    }
                }
            }

            // On ties the loop below keeps the last matching index, since every match overwrites
            // _minComponentNum.
            float minDistance = Mathf.Min(_distance);

            for(int a = 0; a < _components.Length; a++) {
                if(minDistance == _distance[a]) {
                    _minComponentNum = a;
                }
            }
        }
        // While dragging, the nearest page is still tracked, but the panel is left under the
        // pointer and pagination is not updated.
        if(!_dragging) {
            if (loop) {
                // In loop mode pages may have been moved, so the target is taken from the page's
                // own current x instead of index times spacing.
                LerpToComponent(-_components[_minComponentNum].GetComponent<RectTransform>().anchoredPosition.x);
            }else {
                LerpToComponent(_minComponentNum * -_componentDistance);
            }
            if (pagination) {
                pagination.Select(_minComponentNum);
            }
        }
    }

    /// <summary>
    /// Each frame this covers the fraction deltaTime*speed of the remaining gap; at 60 fps and
    /// speed 3 that is 5%, so motion eases out and only approaches the target.
    /// </summary>
    void LerpToComponent(float position) {
        float newX = Mathf.Lerp(panel.anchoredPosition.x, position, Time.deltaTime * speed);
        Vector2 newPosition = new Vector2(newX, panel.anchoredPosition.y);

        panel.anchoredPosition = newPosition;
    }

    void EndAutoMode() {
        _isAutoMode = false;
    }

    /// <summary>
    /// Jumps at once with no easing; the next Update recomputes the nearest page from the new
    /// position, which will be this id.
    /// </summary>
    public void GoToComponentId(int id) {
        Vector2 newPosition = new Vector2(id * -_componentDistance, panel.anchoredPosition.y);
        panel.anchoredPosition = newPosition;
        if (pagination) {
            pagination.Select(id);
        }
    }

    /// <summary>
    /// Auto mode stops Update from recomputing the nearest page for 0.25 s, so the lerp heads to id
    /// even while another page is still closer. Afterwards the nearest page is recomputed from
    /// wherever the panel has got to.
    /// </summary>
    public void MoveToComponentId(int id) {
        _isAutoMode = true;
        _minComponentNum = id;
        LerpToComponent(_minComponentNum * -_componentDistance);
        Invoke("EndAutoMode", 0.25f);
        if (pagination) {
            pagination.Select(id);
        }
    }

    public int GetCurrentComponentId() {
        return _minComponentNum;
    }

    public void StartDrag() {
        _dragging = true;
    }

    public void EndDrag() {
        _dragging = false;
    }
    
    /// <summary>
    /// Records where button 0 went down and, while it is held, whether the pointer is now left of
    /// that start point.
    /// </summary>
    public void GetDirection() {
		if(Input.GetMouseButtonDown(0)) {
			_isPressing = true;
			_startPos = Input.mousePosition;
		}
		
		if(Input.GetMouseButton(0)) {
			_direction = Input.mousePosition - _startPos;
			
			if(_direction.x > 0) {
				_isGoingLeft = false;
			}
			
			if(_direction.x < 0) {
				_isGoingLeft = true;
			}
		}
		
		if(Input.GetMouseButtonUp(0)) {
			_isPressing = false;
		}
	}

}
