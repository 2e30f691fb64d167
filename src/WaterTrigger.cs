/*
 * Water zone that slows entering characters and plays particle effects. Each collider that enters
 * gets a CharInfo record, is slowed if it has an AIAgent, and gets a splash. Update walks the
 * records, dropping a trail when a character has moved far enough and a splash when a warrior
 * starts attacking. Splashes and trails come from fixed pools built in Awake and reused
 * round-robin, and leaving or becoming inactive undoes the slowdown.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent( typeof(BoxCollider) )]
public class WaterTrigger : MonoBehaviour {

    /// <summary>
    /// Per-character record kept while inside the zone; oldPos is where the last trail was dropped,
    /// and attacking is the warrior's attack state from the previous frame.
    /// </summary>
    public class CharInfo {
        public Collider                     col;
        public Vector3                      oldPos;

        public AIAgent                      aa;
        public AINormalWarrior              nw;

        public Transform                    tr;
        public bool                         attacking;

        public Vector3 delta {
            get {
                return tr.position - oldPos;
            }
        }

        public CharInfo(Collider col) {
            this.col        = col;
            oldPos          = col.transform.position;
            aa              = col.GetComponentInChildren<AIAgent>();
            nw              = col.GetComponentInChildren<AINormalWarrior>();
            tr              = col.transform;
            attacking       = false;
        }
    }

    /// <summary>
    /// Compared against squared movement, so the default 1.0 means a trail every 1 unit; a 2-unit
    /// spacing needs a value of 4.
    /// </summary>
    public float            CharStepLengthSqr = 1.0f;

    private BoxCollider     _col;
    private List<CharInfo>  _cis = new List<CharInfo>();
    private Color           COLOR = new Color( 1.0f, 0.3f, 1.0f, 0.5f );
    private Color           COLOR_FRAME = new Color( 1.0f, 0.3f, 1.0f, 0.8f );

    public GameObject       prefabSplash;
    public GameObject       prefabTrail;
    public Transform        waterSurface;



    public int              countSplashes = 1;
    public int              countTrails = 1;

    public float            posY = 0.5f;
    public Vector3          offsetSplash = new Vector3( 0, 0, 1.2f );

    /// <summary>
    /// Speed multiplier applied on entry and divided out on exit; 0.85 turns speed 10 into 8.5 and
    /// back to 10, so it must not be zero.
    /// </summary>
    public float            slowdownCharacters = 0.85f;


    private ParticleSystem[]  _splashes;
    private ParticleSystem[]  _trails;

    private int _curSplash;
    private int _curTrail;

    void Awake() {
        _col = transform.GetComponent<BoxCollider>();
        _curSplash = 0;
        _curTrail = 0;

        if( waterSurface != null ) {
            posY = waterSurface.position.y;
        }

        // Each splash sits under its own inactive holder, offset by offsetSplash, so MakeSplash
        // can rotate and place the holder and the offset turns with the character.
        _splashes = new ParticleSystem[countSplashes];
        for( int i = 0 ; i < countSplashes ; i++ ) {
            GameObject parObject = new GameObject( "Splash" );
            GameObject splashObj = Instantiate( prefabSplash ) as GameObject;
            splashObj.transform.parent = parObject.transform;
            splashObj.transform.localPosition = offsetSplash;
            parObject.transform.parent = transform;
            parObject.transform.localScale = Vector3.one;
            parObject.SetActive( false );
            _splashes[i] = splashObj.GetComponent<ParticleSystem>();
        }

        _trails = new ParticleSystem[countTrails];
        for( int i = 0; i < countTrails; i++ ) {
            GameObject splashObj = Instantiate( prefabTrail ) as GameObject;
            splashObj.transform.parent = transform;
            splashObj.transform.localScale = Vector3.one;
            splashObj.SetActive( false );
            _trails[i] = splashObj.GetComponent<ParticleSystem>();
        }
    }

    void MakeSplash( Transform tr ) {
        // The index advances before use, so with three splashes the order is 1, 2, 0, 1; an older
        // effect is reused even if still playing.
        _curSplash++;
        if( _curSplash >= countSplashes ) _curSplash = 0;

        Vector3 pos = tr.position;
        pos.y = posY;
        ParticleSystem splash = _splashes[_curSplash];
        splash.transform.parent.localRotation = tr.localRotation;
        splash.transform.parent.position = pos;
        splash.Play();
        splash.transform.parent.gameObject.SetActive( true );
    }

    void MakeTrail( Transform tr ) {
        _curTrail++;
        if( _curTrail >= countTrails ) _curTrail = 0;

        Vector3 pos = tr.position;
        pos.y = posY;
        ParticleSystem trail = _trails[_curTrail];
        trail.transform.position = pos;
        trail.Play();
        trail.gameObject.SetActive( true );
    }


    public void OnTriggerEnter( Collider other ) {
        CharInfo ci = new CharInfo( other );
        _cis.Add( ci );

        if( ci.aa != null ) {
            // Speed is scaled in place, so overlapping water zones compound: two zones at 0.85
            // leave 0.7225 of the original.
            ci.aa.ACOwner.Data._speed = ci.aa.ACOwner.Data._speed * slowdownCharacters;
        }
        MakeSplash( ci.tr );
    }


    public void OnTriggerExit( Collider other ) {
        CharInfo ci = FindObjectInList( other );
        RemoveChar( ci );
    }

    private void RemoveChar( CharInfo ci ) {
        if( ci.aa != null ) {
            ci.aa.ACOwner.Data._speed = ci.aa.ACOwner.Data._speed / slowdownCharacters;
        }
        _cis.Remove( ci );
    }

    private CharInfo FindObjectInList( Collider col ) {
        for( int i = 0 ; i < _cis.Count ; i++ ) {
            if( _cis[i].col == col ) return _cis[i];
        }

        return null;
    }


    void Update() {
        // With no trail pool the whole update is skipped, including attack splashes and the
        // removal of inactive characters.
        if( countTrails <= 0 ) return;

        // The index advances only when the record stays, because RemoveChar shifts later entries
        // down into slot i.
        for (int i=0 ; i < _cis.Count ;) {
            CharInfo ci = _cis[i];
            if( ci.delta.sqrMagnitude >= CharStepLengthSqr ) {
                ci.oldPos = ci.tr.position;
                MakeTrail( ci.tr );
            }

            if( ci.nw != null ) {
                bool attacking = ci.nw.AIStateAgent.CurrentStateID == AIAgent.STATE.ATTACK;
                // Splashes only on the frame the attack state begins, not on every frame it lasts.
                if( attacking && !ci.attacking ) {
                    MakeSplash( ci.tr );
                }
                ci.attacking = attacking;
            }

            // Deactivated characters are dropped here so their speed is restored without waiting
            // for a trigger exit.
            if( !ci.tr.gameObject.activeSelf ) {
                RemoveChar( ci );
            } else {
                i++;
            }
        }
    }


    void OnDrawGizmosSelected() {
        BoxCollider	bc = transform.GetComponent<BoxCollider>();
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.color = COLOR;
        Gizmos.DrawCube( Vector3.zero, bc.size );
        Gizmos.color = COLOR_FRAME;
        Gizmos.DrawWireCube( Vector3.zero, bc.size );
    }
}
