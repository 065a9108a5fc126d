/*
 * Scrolls a tiled space background seen by a separate camera. Start fills a square grid of sprites
 * large enough to cover that camera's view at any rotation. Each frame, Update turns the view with
 * the player and slides the grid against the player's motion plus a constant drift. The offset is
 * wrapped within one tile so the grid never runs out.
 */
using UnityEngine;

namespace Assets.Code
{
    public class SpaceController : MonoBehaviour
    {
        public Sprite SpaceTexture;
        public Vector2 Speed, TexturePadding;

        float _areaWidth, _areaHeight, _textureWidth, _textureHeight;
        int _width, _height;
        Transform _container;
        Player _player;

        Vector2 _playerLast;

        void Start()
        {
            _player = Player.Instance;
            _playerLast = _player.transform.position;

            _container = new GameObject("SpaceContainer").transform;
            _container.parent = transform.parent;
            _container.localPosition = new Vector3(0,0,0);
            transform.localPosition = new Vector3(0,0,0);

            _areaWidth = camera.orthographicSize * camera.aspect * 2;
            _areaHeight = camera.orthographicSize * 2;
            // The diagonal covers the view at any angle. For example, size 5 and aspect 1.6 give a
            // 16 by 10 view with a diagonal of about 18.9, so 8-unit tiles need ceil(2.36)+2 = 5
            // per side. The extra two tiles cover the wrap shift.
            float diag = Mathf.Sqrt(_areaWidth*_areaWidth + _areaHeight*_areaHeight);

            _textureWidth = SpaceTexture.bounds.extents.x*2 - TexturePadding.x*2;
            _textureHeight = SpaceTexture.bounds.extents.y*2 - TexturePadding.y*2;
            _width = Mathf.CeilToInt(diag/_textureWidth)+2;
            _height = Mathf.CeilToInt(diag/_textureHeight)+2;
            _height = _width = Mathf.Max(_width, _height);

            for(int j=0; j<_height; ++j)
            {
                for(int i=0; i<_width; ++i)
                {
                    int x = i-_width/2;
                    int y = j-_height/2;
                    var g = new GameObject("space", typeof(SpriteRenderer)){layer = LayerMask.NameToLayer("space")};
                    g.GetComponent<SpriteRenderer>().sprite = SpaceTexture;
                    g.GetComponent<SpriteRenderer>().sortingOrder = j*_height + i;
                    g.transform.parent = _container.transform;
                    g.transform.localPosition = new Vector3(x*_textureWidth, y*_textureHeight, 0);
                }
            }
        }

        void Update()
        {
            float x = _container.localPosition.x;
            float y = _container.localPosition.y;

            transform.eulerAngles = new Vector3(0,0,_player.transform.eulerAngles.z);

            Vector2 playerDelta = (Vector2)_player.transform.position - _playerLast;
            _playerLast = _player.transform.position;

            // Player movement is scaled by this camera's orthographic size over the main camera's,
            // e.g. 10 against 5 shifts the grid by twice the player's displacement.
            float dist = camera.orthographicSize/Camera.main.orthographicSize;

            x += Speed.x * Time.deltaTime - playerDelta.x*dist;
            y += Speed.y * Time.deltaTime - playerDelta.y*dist;

            while(x < -_textureWidth) x+= _textureWidth;
            while(x > _textureWidth) x-= _textureWidth;
            while(y < -_textureHeight) y+=_textureHeight;
            while(y > _textureHeight) y-=_textureHeight;

            // The loops above keep the offset within one tile of the centre. A shift by a whole
            // tile looks the same because the tiles repeat.
            _container.localPosition = new Vector3(x,y,1);
        }
    }
}
