/*
 * Places a character sprite on a textured quad. On Start it reads the quad's four mesh vertices
 * and sorts them into corners with Vertices2Square. It then moves the child BackLayer/Chara
 * relative to those corners and scales its Spr child, using the type field to choose the layout.
 */
namespace Rhythm{
    using System.Collections.Generic;
    using System;
    using UnityEngine;

    public class RhythmTextureController : MonoBehaviour
    {
        public const int SP_TOP_LEFT = 0;
        public const int SP_TOP_RIGHT = 1;
        public const int SP_BOTTOM_LEFT = 2;
        public const int SP_BOTTOM_RIGHT = 3;


        /// <summary>
        /// Pairs a vertex with its original index in the mesh array, so the sorted corners can
        /// still refer back to the mesh.
        /// </summary>
        public struct VerticesInfo
        {
            public Vector3 vert;
            public int baseIndex;
        }

        public int type; // 0: ボーカル用 1: 観客用
        private MeshFilter meshFilter;
        public GameObject charaSpr;



        void Awake()
        {
            meshFilter = GetComponent<MeshFilter>();
            charaSpr = transform.FindChild("BackLayer").FindChild("Chara").gameObject;
        }

        // Use this for initialization
        void Start()
        {
            VerticesInfo[] verSquare = Vertices2Square(meshFilter.mesh.vertices);      

            // The offset is minus half the width in x and plus half the height in y. For a quad
            // from -1 to 1 on both axes it is (-1, 1).
            Vector2 offset = new Vector2((verSquare[SP_BOTTOM_LEFT].vert.x - verSquare[SP_BOTTOM_RIGHT].vert.x)/2.0f, (verSquare[SP_TOP_RIGHT].vert.y - verSquare[SP_BOTTOM_RIGHT].vert.y)/2.0f);

            if (type == 1)
            {
                // The bottom-right x and top y are used. With the example quad, (1, 1) plus the
                // offset gives (0, 2), centred in x and half a height above the top edge.
                charaSpr.transform.localPosition = new Vector3(verSquare[SP_BOTTOM_RIGHT].vert.x, verSquare[SP_TOP_RIGHT].vert.y, 1);
            }
            else
            {
                charaSpr.transform.localPosition = RhythmController.SetVectorZ(verSquare[SP_BOTTOM_RIGHT].vert,1);
            }
            charaSpr.transform.localPosition += new Vector3(offset.x,offset.y,0);

            switch(type)
            {
                case 0:
                    charaSpr.transform.FindChild("Spr").localScale = new Vector3(1.3f, 1.3f, 1f);
                    break;
                default:
                    charaSpr.transform.FindChild("Spr").localScale = new Vector3(1.5f, 1.5f, 1f);
                    break;
            }
        }


        //配列ソート 降順
        static int CompareVec(VerticesInfo a, VerticesInfo b)
        {
            if (a.vert.y == b.vert.y)
            {
                return 0;
            }
            // Sorts in descending order, so the vertices with the highest y come first. Equal y
            // gives 0, and List.Sort can then put them in any order.
            return a.vert.y < b.vert.y ? 1 : -1;
        }

        // 座標の順番を変更する
        public VerticesInfo[] Vertices2Square(Vector3[] vert)
        {
            List<VerticesInfo> listVert = new List<VerticesInfo>();

            for (int i = 0; i < vert.Length; i++)
            {
                VerticesInfo vet = new VerticesInfo();
                vet.vert = vert[i];
                vet.baseIndex = i;
                listVert.Add(vet);
            }

            listVert.Sort(CompareVec);


            VerticesInfo[] verList = listVert.ToArray();
            VerticesInfo[] sortVert = new VerticesInfo[4];


            // 四角形に並びなおす
            if (verList[0].vert.x < verList[1].vert.x)
            {
                sortVert[SP_TOP_LEFT] = verList[0];
                sortVert[SP_TOP_RIGHT] = verList[1];
            }
            else
            {
                sortVert[SP_TOP_LEFT] = verList[1];
                sortVert[SP_TOP_RIGHT] = verList[0];
            }

            if (verList[2].vert.x < verList[3].vert.x)
            {
                sortVert[SP_BOTTOM_LEFT] = verList[2];
                sortVert[SP_BOTTOM_RIGHT] = verList[3];
            }
            else
            {
                sortVert[SP_BOTTOM_LEFT] = verList[3];
                sortVert[SP_BOTTOM_RIGHT] = verList[2];
            }

            return sortVert;
        }

        void Update()
        {
        }
    }
}
