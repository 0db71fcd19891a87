// Stand-in for the Camera Filter Pack image effects: components that draw nothing and only exist while applied.
using UnityEngine;

public class CameraFilterPack_TV_VHS_Rewind : MonoBehaviour { }

public class CameraFilterPack_TV_CompressionFX : MonoBehaviour { }

public class CameraFilterPack_Real_VHS : MonoBehaviour { }

public class CameraFilterPack_TV_PlanetMars : MonoBehaviour { }

public class CameraFilterPack_TV_Artefact : MonoBehaviour { }

public class CameraFilterPack_TV_80 : MonoBehaviour { }

public class CameraFilterPack_VHS_Tracking : MonoBehaviour { }
