using ArchitectureLayer.Architecture;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

namespace DeviceView.TabsPanel
{
    public partial class TabsPanel
    {
        // An implementation of the tab descriptor tools interface
        private class TabDescriptorTools : TabDescriptor.ITools
        {
            // Services names
            private const string _FunctionNameAddImage = "AddImage";

            // Error messages
            private const string _ErrorMsgImageFileDoesNotExist = "{0}-{1} : can not find the image file \"{2}\" for image id \"{3}\".";

            private IKernel kernel;
            private ImageList imageList;

            public IKernel MyKernel
            {
                get { return kernel; }
                set { kernel = value; }
            }

            public ImageList MyImageList
            {
                get { return imageList; }
                set { imageList = value; }
            }

            /// <summary>
            /// A path that does not resolve to an existing file leaves the list and the key
            /// unchanged. Because the page's ImageKey is still set, it shows no image.
            /// </summary>
            public void AddImage(string imageId, string relativeFilePath)
            {
                string imagePath = kernel.GetFullAbsoluteDataPath(null, relativeFilePath);

                if (File.Exists(imagePath))
                {
                    Image image = Image.FromFile(imagePath.Replace('\\', Path.DirectorySeparatorChar));
                    // Test for the existence of imageId
                    // it's mandatory to look into the images present in image list, because it can be shared with other classes thanks its static behavior
                    if (imageList.Images.ContainsKey(imageId))
                    {
                        // Any existing image under the same key is replaced, so a changed bitmap
                        // path updates the icon.
                        imageList.Images.RemoveByKey(imageId);
                    }
                    
                    imageList.Images.Add(imageId, image);
                }
            }

            public void RemoveImage(string imageId)
            {
                if (imageList.Images.ContainsKey(imageId))
                {
                    imageList.Images.RemoveByKey(imageId);
                }
            }
        }
    }
}
