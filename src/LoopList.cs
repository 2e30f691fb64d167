/*
 * Scrolls a fixed pool of _count cells by moving this transform within about one cell. When the
 * accumulated offset passes a cell, whole cell steps are taken back out of it and turned into
 * changes of _dataIndex, reported through _indexChangeCallback. init builds the pool. Update then
 * runs one of three modes in priority order: auto-roll, rolling to a target, or touch drag with
 * inertia and end springs.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoopList : MonoBehaviour {
    public float _padding = 1f;
    public GameObject _itemPrefab;
    public float _cellSize;
    public int _count;

    private List<GameObject> _items = new List<GameObject>();
    public List<GameObject> Items { get { return _items; } }
    public bool _isVercital = true;
    public bool _isLoop = true;

    private int _dataLength;
    public int DataLength { get { return _dataLength; } set { _dataLength = value; } }

    private float _offset;
    private float _size;
    private int _dataIndex;
    public int DataIndex { get { return _dataIndex - 1; } }

    /// <summary>
    /// Per-frame inertia factor after release: a speed of 10 decays to 9, then 8.1, until it is 0.1
    /// or less.
    /// </summary>
    public float _reduce = 0.9f;

    /// <summary>
    /// How far past the last entry the list may rest before the bottom spring pulls it back.
    /// </summary>
    public float _endOffset = 0f;
    private bool _isPressing;
    private Vector2 _lastTouchPosition;
    private Transform _trans;
    private Vector3 _originalPos;
    private float _speed;
    private bool _isAutoRoll;
    private bool _isRollToIndex;
    private int _targetIndex;
    private float _maxSpeed;
    public BoxCollider _collider;
    public delegate void OnIndexChange( int index );
    public OnIndexChange _indexChangeCallback; 


    public delegate void OnStopScrollTo();
    public OnStopScrollTo _scrollToCallback;

    void Awake()
    {
        _trans = transform;
        _originalPos = _trans.localPosition;
    }
	void Start () {
	
	}

    public void init( int dataLength ) {
        _dataLength = dataLength;
        _speed = 0;
        _isPressing = false;
        foreach (GameObject go in _items)
        {
			// Unparented first because Destroy only takes effect at the end of the frame.
			go.transform.parent = null;
            Destroy(go);
        }
        _items.Clear();

		// Example: 5 cells of 100 with padding 10 span 540, so the first centre is -220. Vertical
		// lists flip it to 220 and step down by 110, giving 220, 110, 0, -110 and -220.
		float completeSize = _count * _cellSize + _padding * (_count-1);
        float localPos = -completeSize / 2 + _cellSize/2;
        
        if( _isVercital ){
            localPos = -localPos;
        }
        completeSize -= (_cellSize+_padding) * 2;
        _size = completeSize/2;
		_dataIndex = 0;
        _offset = 0;
        _trans.localPosition = _originalPos;

        for (int i = 0; i < _count; i++)
        {
            GameObject item = Instantiate( _itemPrefab ) as GameObject;
            item.transform.parent = gameObject.transform;
            item.transform.localScale = new Vector3(1f, 1f, 1f);
            if (_isVercital)
            {
                item.transform.localPosition = new Vector3(0f, localPos, -1f);
                localPos -= _cellSize + _padding;
            }
            else
            {
                item.transform.localPosition = new Vector3(localPos, 0f, -1f);
                localPos += _cellSize + _padding;
            }

            _items.Add(item);
        }
    }

    void move( float offset ){
        move(offset, false);
    }
    void move( float offset, bool isScorllTo )
    {
        // Steps of 0.1 or less are dropped so inertia and springs come to rest, except when
        // scrollTo forces the move.
        if( Mathf.Abs(offset) <= 0.1f && !isScorllTo)
        {
            _speed = offset;
            return;
        }
        _offset += offset;
        if (_isVercital)
        {
            if (offset > 0)
            {
                //up
                moveUp();
            }
            else
            {
                //down
                moveDown();
            }
            _trans.localPosition = _originalPos + new Vector3(0, _offset, 0);

        }
        else
        {
            if (offset > 0)
            {
                moveRight();
            }
            else
            {
                moveLeft();
            }

            _trans.localPosition = _originalPos + new Vector3(_offset, 0, 0);
        }
        if (_isLoop)
        {
            // This is a single add or subtract, so the index is back in range only when one call
            // moved fewer than _dataLength cells.
            if (_dataIndex < 0)
            {
                _dataIndex += _dataLength;
            }
            else if (_dataIndex >= _dataLength)
            {
                _dataIndex -= _dataLength;
            }
        }
        // The last step becomes the speed that Update decays after release.
        _speed = offset;
    }


    void translate(float offset)
    {
        _offset += offset;

        if (_isVercital)
        {
            _trans.localPosition = _originalPos + new Vector3(0, _offset, 0);
        }
        else
        {
            _trans.localPosition = _originalPos + new Vector3(_offset, 0, 0);
        }
    }
    void moveUp()
    {
        float grid = _cellSize + _padding;
        if (_offset >= _cellSize)
        {
            // Example: cell 100, padding 10 and offset 230 give n 2, leaving offset 10 and raising
            // _dataIndex by 2. The callback has no null check, so it must be set before the list
            // moves a cell.
            int n = (int)(_offset / grid);
            _offset -= n * grid;
            _dataIndex += n;
            _indexChangeCallback(_dataIndex - 1);
        }
    }
    void moveDown()
    {
        float grid = _cellSize + _padding;
        if ((-_offset) >= _cellSize)
        {
            int n = (int)(-_offset / grid);
            _offset += n * grid;
            _dataIndex -= n;
            _indexChangeCallback(_dataIndex - 1);
        }
    }
    /// <summary>
    /// Horizontally the signs swap: a negative offset raises the index and a positive one lowers
    /// it.
    /// </summary>
    void moveLeft()
    {
        float grid = _cellSize + _padding;
         if( -_offset >= _cellSize ){
            int pop = (int)( -_offset / grid );
            _offset += pop * grid;
            _dataIndex += pop;
            _indexChangeCallback(_dataIndex - 1);
        }
    }
    void moveRight()
    {
        float grid = _cellSize + _padding;
        if (_offset >= _cellSize)
        {
            int pop = (int)(_offset / grid);
            _offset -= pop * grid;
            _dataIndex -= pop;
            _indexChangeCallback(_dataIndex - 1);
        }
    }
	void Update () {
        // Auto-roll takes priority over scrollTo, so stopAutoRoll must be called before a scrollTo
        // can run.
        if (_isAutoRoll)
        {
            increaseSpeed(_maxSpeed);
            move(_speed);
            return;
        }
        if (_isRollToIndex)
        {
            // Moves at the current speed even if it is tiny; scrollTo then recomputes the
            // remaining distance and the next speed.
            move(_speed, true);
            scrollTo(_targetIndex, _maxSpeed);
            return;
        }

        bool isScrollBottom = false;
        bool isScrollTop = false;
        // For non-looping lists, top overscroll means any negative index, or index 0 with the
        // offset pulled past the start.
        if (_dataIndex <= 0 && !_isLoop)
        {   
            if (_dataIndex == 0)
            {
                if (_isVercital)
                {
                    if (_offset < 0)
                    {
                        isScrollTop = true;
                    }
                }
                else
                {
                    if (_offset > 0)
                    {
                        isScrollTop = true;
                    }
                }
                
            }
            else
            {
                isScrollTop = true;
            }
        }
        else if (_dataIndex >= _dataLength - _count + 2 && !_isLoop)
        {
            // Bottom overscroll applies only to non-looping lists, once the entries from
            // _dataIndex onward number _count - 2 or fewer.
            isScrollBottom = true;
        }
        if (_isPressing)
        {
            // Only a single touch drags, and only vertical lists follow it. A second finger ends
            // the press, and overscroll halves the drag.
            if (Input.touchCount == 1)
            {
                if (_isVercital)
                {
                    float offset = Input.touches[0].position.y - _lastTouchPosition.y;
                    if (isScrollTop || isScrollBottom)
                    {
                        offset /= 2;
                    }
                    move(offset);
                }
                _lastTouchPosition = Input.touches[0].position;
            }
            else
            {
                _isPressing = false;
            }
        }
        else
        {
            if (isScrollTop)
            {//top data
                // Springs back toward index 0 by a tenth of the gap each frame: vertical, index 0
                // and offset -50 give a speed of 5.
                _speed = -_dataIndex * (_cellSize + _padding);
                if (_isVercital)
                {
                    _speed -= _offset;
                    _speed *= 0.1f;
                }
                else
                {
                    _speed += _offset;
                    _speed *= -0.1f;
                }
                move(_speed);


            }
            else if (isScrollBottom)
            {//bottom data
                // Distance past the end. Example: count 5, length 10, index 7, offset 20 and grid
                // 110 give 0 + 20 = 20. With _endOffset 0, that exceeds the limit and becomes a
                // move of -2.
                _speed = (_dataIndex + _count - 2 - _dataLength) * (_cellSize + _padding);
                if (_isVercital)
                {
                    _speed += _offset;
                }
                else
                {
                    _speed -= _offset;
                }
                
                if (_speed > _endOffset)
                {
                    _speed -= _endOffset;
                    if( _isVercital ){
                        _speed *= -0.1f;
                    
                    }else{
                        _speed *= 0.1f;
                    }
                    move(_speed);
                }
            }
            else
            {
                if (Mathf.Abs(_speed) > 0.1)
                {
                    _speed *= _reduce;
                    move(_speed);
                }
            }

        }
	}

    public void OnPress()
    {
        if ( Input.touchCount == 1 )
        {
            _isPressing = true;
            _lastTouchPosition = Input.touches[0].position;
        }
        else
        {
            _isPressing = false;
        }

    }

    public void OnRelease()
    {
        _isPressing = false;
    }

    public void enableTouch(bool isEnable)
    {
        _collider.enabled = isEnable;
    }

    public void scroll( float speed )
    {
        // Forces looping and restarts the speed from zero so increaseSpeed ramps it up to speed.
        _isLoop = true;
        _maxSpeed = speed;
        _isAutoRoll = true;
        _speed = 0f;
    }

    public void stopAutoRoll()
    {
        _isAutoRoll = false;
    }

    /// <summary>
    /// Update also calls this every frame while rolling, and each call recomputes the distance to
    /// the target.
    /// </summary>
    public void scrollTo(int index, float maxSpeed)
    {

        _isLoop = true;
        _isRollToIndex = true;
        _targetIndex = index;
        _maxSpeed = maxSpeed;
        float d = index - _dataIndex;
        // Always rolls forward: with length 10, index 2 from _dataIndex 5 gives -3 + 10 = 7 cells,
        // and the current index gives a full loop.
        if (d <= 0)
        {
            d += _dataLength;
        }
        d *= _cellSize + _padding;
        if (_isVercital)
        {
            d -= _offset;
        }
        else
        {
            d += _offset;
        }
        // On arrival the container is shifted back one grid step, _dataIndex is set to the target
        // and _scrollToCallback fires.
        if (d < 0.1f)
        {
            _isRollToIndex = false;
            if (_isVercital)
            {
                translate(-_cellSize + -_padding);
            }
            else
            {
                translate(_cellSize + _padding);
            }
            _dataIndex = _targetIndex;

            if (_scrollToCallback != null)
            {
                _scrollToCallback();
            }
            return;
        }
        // Speed is a tenth of the remaining distance, capped by maxSpeed when that is positive and
        // negated for horizontal lists.
        d *= 0.1f;
        if (maxSpeed > 0 && d > maxSpeed)
        {
            d = maxSpeed;
        }

        increaseSpeed(_isVercital ? d : -d);
    }

    public void increaseSpeed(float speed)
    {
        
        // A target below the current speed is taken at once, so slowing down is immediate, as is
        // any negative target from rest.
        if ( speed < _speed )
        {            
            _speed = speed;
            return;
        }
        float offset = speed - _speed;
        // Otherwise closes a tenth of the gap and then adds 1%: from 0 toward 10 this gives 1.01,
        // then 1.93, capped at 10.
        _speed += offset * 0.1f;
        _speed *= 1.01f;
        if (_speed > speed)
        {
            _speed = speed;
        }
    }
}
