AssetBundle
walnut:Material
