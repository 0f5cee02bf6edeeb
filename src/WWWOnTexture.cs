using UnityEngine;

/// <summary>
/// Called with the image's name and the downloaded texture, or null when the download timed out.
/// </summary>
public delegate void WWWOnTexture(string imageName, Texture2D texture);
