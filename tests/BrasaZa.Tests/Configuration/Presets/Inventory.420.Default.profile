{"Name":"Default","Version":"1.0.0","Content":{"Text":"any antenna count"}}
