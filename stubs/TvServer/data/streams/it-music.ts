stream it-music
